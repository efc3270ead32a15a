/*
 * Saves a full-screen PNG with a transparent background each time the configured key goes down,
 * and Start also sets the global time scale from the serialized value. Each capture frees the
 * previous texture, waits for the end of the frame, and writes to path plus photoName plus ten
 * random digits.
 */
using System.Collections;
using UnityEngine;

public class ScreenshotCapture : MonoBehaviour
{
    private Texture2D capturedImage;
    [SerializeField]
    private string path;
    [SerializeField]
    private string photoName;
    private string uniquePhotoName
    {
        get { return photoName + RandomID(); }
    }
    [SerializeField]
    private float timeScale;
    [SerializeField]
    private KeyCode screenshotKey;

    private void Start() { Time.timeScale = timeScale; }

    private void Update()
    {
        if (Input.GetKeyDown(screenshotKey))
        {
            StartCoroutine(capture());
        }
    }

    IEnumerator capture()
    {
        var lRect = new Rect(0, 0, Screen.width, Screen.height);
        if (capturedImage)
        {
            Destroy(capturedImage);
        }
        // The pixel read inside the capture needs the finished frame, so it must come after this
        // wait.
        yield return new WaitForEndOfFrame();
        capturedImage = zzTransparencyCapture.capture(lRect);
        var bytes = capturedImage.EncodeToPNG();
        System.IO.File.WriteAllBytes(path + "/" + uniquePhotoName + ".png", bytes);
    }

    private string RandomID()
    {
        string id = "";
        for (int lLoop = 0, lChars = 10; lLoop < lChars; lLoop++)
        {
            id += Random.Range(0, 10).ToString();
        }
        return id;
    }
}

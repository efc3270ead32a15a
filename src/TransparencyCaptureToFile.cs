using System.Collections;
using UnityEngine;

public class TransparencyCaptureToFile:MonoBehaviour // make this a component you can add e.g. to the main camera
{
    public IEnumerator capture() // need to wait until the end of the current frame so everything is rendered
    {
        yield return new WaitForEndOfFrame();
        zzTransparencyCapture.captureScreenshot("capture.png");
    }
    public void Update()
    {
        // Every press writes to the same capture.png, overwriting the previous shot.
        if (Input.GetKeyDown(KeyCode.C)) StartCoroutine(capture());
    }
}

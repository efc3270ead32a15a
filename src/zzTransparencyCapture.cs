using System.IO;
using UnityEngine;


public class zzTransparencyCapture
{
    /// <summary>
    ///  Captures a region of the screen with transparency. 
    /// </summary>
    /// <param name="pRect">The portion of the screen to capture.</param>
    /// <remarks>
    /// Usage:
    /// Texture2D tex = zzTransparencyCapture.capture(new Rect(0, 0, Screen.width, Screen.height));
    /// var pixels = tex.GetPixels32(); // we expect these to be partly transparent
    /// tex.SetPixels32(pixels);  // prep for alpha channel encoding
    /// var bytes = tex.EncodeToPNG();
    /// System.IO.File.WriteAllBytes("surface.png", bytes); 
    /// </remarks>
    /// <return>Texture2D the texture with alpha on this game object</return>    
    public static Texture2D capture(Rect pRect)
    {
        // to get transparency, we do the following:
        // 1) set the camera background color to black with alpha zero and capture the screen
        // 2) set the camera background color to white with alpha zero and capture the screen
        // Compare images to get which pixels are translucent, then calculate alpha

        var lCamera = Camera.main;
        var prevFlags = lCamera.clearFlags;
        var prevColor = lCamera.backgroundColor;

        // A solid color clear is what lets the chosen background color show wherever nothing is
        // drawn.
        lCamera.clearFlags = CameraClearFlags.SolidColor;

        lCamera.backgroundColor = Color.clear;
        lCamera.Render();
        var lTexBlack = captureView(pRect);

        lCamera.backgroundColor = new Color(1, 1, 1, 0);
        lCamera.Render();

        // The white-background texture becomes the result; the black one is only used for
        // comparison and is destroyed below.
        var lTexWhite = captureView(pRect);

        // combine into one texture with alpha
        for (int x = 0; x < lTexWhite.width; ++x)
            for (int y = 0; y < lTexWhite.height; ++y)
            {
                var cBlack = lTexBlack.GetPixel(x, y);
                var cWhite = lTexWhite.GetPixel(x, y);

                if (cBlack != Color.clear)
                {
                    lTexWhite.SetPixel(x, y, getColor(cBlack, cWhite));
                }
            }

        lTexWhite.Apply();

        Object.DestroyImmediate(lTexBlack);

        // Restores the camera so that later rendering is unaffected by the capture.
        lCamera.backgroundColor = prevColor;
        lCamera.clearFlags = prevFlags;

        return lTexWhite;
    }

    public static Texture2D captureScreenshot()
    {
        return capture(new Rect(0, 0, Screen.width, Screen.height));
    }

    public static void captureScreenshot(string pFileName)
    {
        var tex = captureScreenshot();
        try
        {
            using (FileStream fs = new FileStream(pFileName, FileMode.Create))
            {
                BinaryWriter writer = new BinaryWriter(fs);
                writer.Write(tex.EncodeToPNG());
            }
        }
        finally
        {
            // The texture is destroyed even if the file write throws.
            Object.DestroyImmediate(tex);
        }
    }

    static Color getColor(Color pColorWhenBlack, Color pColorWhenWhite)
    {
        // Alpha comes from the red channel only. For example, red 0.2 on black and 0.7 on white
        // give alpha 0.5 and red 0.2 / 0.5 = 0.4.
        var lAlpha = getAlpha(pColorWhenBlack.r, pColorWhenWhite.r);  // pick the red channel

        return new Color(pColorWhenBlack.r / lAlpha, pColorWhenBlack.g / lAlpha, pColorWhenBlack.b / lAlpha, lAlpha);
    }

    static float getAlpha(float pColorWhenZero, float pColorWhenOne)
    {
        // A pixel that changes by the full background difference (0 to 1) is fully transparent; a
        // pixel that is the same on both backgrounds is opaque.
        return 1.0f + pColorWhenZero - pColorWhenOne;
    }

    static Texture2D captureView(Rect pRect)
    {
        // ARGB32 keeps an alpha channel. ReadPixels copies from the current render target, so it
        // must follow the Render call above.
        var tex = new Texture2D((int)pRect.width, (int)pRect.height, TextureFormat.ARGB32, false);
        tex.ReadPixels(pRect, 0, 0, false);

        return tex;
    }
}

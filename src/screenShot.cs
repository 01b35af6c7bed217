/*
 * Renders this object's Camera into an offscreen texture sized by its BoxCollider's x and y, then
 * reads the pixels back. Depending on the call, it saves a PNG under the persistent data path,
 * returns a Sprite, or returns the raw texture. The camera is enabled for the capture and disabled
 * afterwards. LateUpdate captures when TakeHiResShot was called or the K key is pressed.
 */
using UnityEngine;
using System.IO;
using System;

public class screenShot : MonoBehaviour
{
    private bool takeHiResShot = false;
    static string fName;
    /// <summary>
    /// These defaults are replaced by the collider size on each capture.
    /// </summary>
    int resWidth = 2550;
    int resHeight = 3300;

    /// <summary>
    /// The name holds the size and a timestamp to the second, so two captures of the same size
    /// within one second share a file name and the second overwrites the first.
    /// </summary>
    public static string ScreenShotName(int width, int height)
    {
        return string.Format("{0}/screen_{1}x{2}_{3}.png", Application.persistentDataPath, width, height, DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }

    public void TakeHiResShot()
    {
        takeHiResShot = true;
    }

    void LateUpdate()
    {
        // The |= keeps a pending request from TakeHiResShot even when the key isn't pressed.
        takeHiResShot |= Input.GetKeyDown("k");
        if (takeHiResShot)
        {
            BoxCollider boxC = GetComponent<BoxCollider>();

            // Collider size in its own units, truncated to int, so 800.7 gives 800.
            resWidth = (int)boxC.size.x;
            resHeight = (int)boxC.size.y;

            GetComponent<Camera>().enabled = true;
            RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
            GetComponent<Camera>().targetTexture = rt;
            Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
            GetComponent<Camera>().Render();
            // ReadPixels reads from the active RenderTexture, so it must be set before the read
            // and reset afterwards.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
            GetComponent<Camera>().targetTexture = null;
            RenderTexture.active = null;
            Destroy(rt);
            byte[] bytes = screenShot.EncodeToPNG();
            string filename = ScreenShotName(resWidth, resHeight);
            System.IO.File.WriteAllBytes(filename, bytes);
            Destroy(screenShot);
            // Reset so the next frame doesn't capture again.
            takeHiResShot = false;
            GetComponent<Camera>().enabled = false;
        }
    }

    public Sprite takeScreenShot()
    {
        BoxCollider boxC = GetComponent<BoxCollider>();

        resWidth = (int)boxC.size.x;
        resHeight = (int)boxC.size.y;

        GetComponent<Camera>().enabled = true;
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        GetComponent<Camera>().targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        GetComponent<Camera>().Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        // Apply uploads the read pixels so the texture shows correctly when used as a Sprite.
        screenShot.Apply();
        GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        string filename = ScreenShotName(resWidth, resHeight);
        System.IO.File.WriteAllBytes(filename, bytes);
        GetComponent<Camera>().enabled = false;
        // Pivot at the centre; the texture is kept because the sprite draws from it.
        return Sprite.Create(screenShot, new Rect(0f, 0f, resWidth, resHeight), new Vector2(0.5f, 0.5f));
    }



    /// <summary>
    /// Returns the texture without calling Apply or writing a file; the caller owns it and must
    /// destroy it.
    /// </summary>
    public Texture2D takeScreenShotTexture2d()
    {
        BoxCollider boxC = GetComponent<BoxCollider>();

        resWidth = (int)boxC.size.x;
        resHeight = (int)boxC.size.y;

        GetComponent<Camera>().enabled = true;
        RenderTexture rt = new RenderTexture(resWidth, resHeight, 24);
        GetComponent<Camera>().targetTexture = rt;
        Texture2D screenShot = new Texture2D(resWidth, resHeight, TextureFormat.RGB24, false);
        GetComponent<Camera>().Render();
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, resWidth, resHeight), 0, 0);
        GetComponent<Camera>().targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        GetComponent<Camera>().enabled = false;
        return screenShot;
    }
}

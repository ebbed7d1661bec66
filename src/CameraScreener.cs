/*
 * Takes a 1366x768 PNG screenshot of the attached camera on the frame after TakeScreenshotFlag is
 * set, by rendering it into a temporary RenderTexture, reading the pixels back and writing the
 * file under the persistent data path.
 */
using UnityEngine;

public class CameraScreener : MonoBehaviour
{
    public bool TakeScreenshotFlag;
    
    const int ResWidth = 1366;
    const int ResHeight = 768;
    Camera _camera;

    void Start()
    {
        Initialize();
    }

    void Initialize()
    {
        _camera = GetComponent<Camera>();
    }

    void Update()
    {
        if (TakeScreenshotFlag)
        {
            TakeScreenshot();
            // Cleared after use, so each request gives one screenshot.
            TakeScreenshotFlag = false;
        }
    }

    public void SetTakeScreenshot(bool val )
    {
        TakeScreenshotFlag = val;
    }

    void TakeScreenshot()
    {
        var rt = new RenderTexture(ResWidth, ResHeight, 24);
        _camera.targetTexture = rt;
        Texture2D screenShot = new Texture2D(ResWidth, ResHeight, TextureFormat.RGB24, false);
        _camera.Render();
        // ReadPixels copies from RenderTexture.active, so rt must be made active first.
        RenderTexture.active = rt;
        screenShot.ReadPixels(new Rect(0, 0, ResWidth, ResHeight), 0, 0);
        _camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(rt);
        byte[] bytes = screenShot.EncodeToPNG();
        Destroy(screenShot);
        string filename = ScreenShotName(ResWidth, ResHeight);
        // CreateDirectory does nothing if the folder already exists.
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filename));
        System.IO.File.WriteAllBytes(filename, bytes);
        Debug.Log(string.Format("Took screenshot to: {0}", filename));
    }

    string ScreenShotName(int width, int height)
    {
        // The timestamp is down to the second, so two shots in the same second write the same file
        // and the later one replaces the earlier.
        return string.Format("{0}/screenshots/screen_{1}x{2}_{3}.png",
                             Application.persistentDataPath,
                             width, height,
                             System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
    }
}

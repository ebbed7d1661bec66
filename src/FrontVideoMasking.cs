using UnityEngine;

/// <summary>
/// Keeps the foreground video's mask texture at the size of the render texture.
/// </summary>
public class FrontVideoMasking : MonoBehaviour
{
    public RenderTexture Mask;

    public void SetRenderTexture(int width, int height)
    {
        if (Mask == null || Mask.width != width || Mask.height != height)
        {
            Mask = new RenderTexture(width, height, 0);
        }
    }
}

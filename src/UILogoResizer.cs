/*
 * Fits a logo of the given width and height into MaxWidth by MaxHeight, keeping its aspect ratio:
 * 200×100 becomes 100×50, while 100×200 exceeds the height and becomes 47.5×95.
 */
using UnityEngine;

public class UILogoResizer : MonoBehaviour {

    public float MaxWidth = 100;
    public float MaxHeight = 95;

    public void Resize(float width, float height)
    {
        RectTransform rt = GetComponent<RectTransform>();

        float newWidth  = MaxWidth;
        float newHeight = MaxWidth * height / width;

        if (newHeight <= MaxHeight)
        {
            rt.sizeDelta = new Vector2(newWidth, newHeight);
        }
        else
        {
            newHeight = MaxHeight;
            newWidth = MaxHeight * width / height;
            rt.sizeDelta = new Vector2(newWidth, newHeight);
        }
	}
}

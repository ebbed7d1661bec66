using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The background colour field (hex) and its preview swatch; an edit is undoable.
/// </summary>
public class BackgroundColorController : MonoBehaviour
{
    public InputField ColorField;
    public Image Preview;

    public void OnColorEndEdit(string hex)
    {
        Color color = HEXConverter.hexToColor(hex);
        Color current = CameraController.Instance.BackgroundCamera.backgroundColor;
        ActionsController.Instance.ChangeColor(GameController.Instance.SetBackgroundColor, current, color);
        GameController.Instance.SetBackgroundColor(color);
    }

    public void SetBackgroundColor(Color c)
    {
        ColorField.text = HEXConverter.colorToHex(c);
        Preview.color = c;
    }
}

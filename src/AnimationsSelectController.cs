using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Highlights the selected animation tile and gives the previous one its colour back.
/// </summary>
public class AnimationsSelectController : MonoBehaviour
{
    Image _selected;
    Color _normalColor;

    public void SelectNewAnimation(Image image, Color selectColor)
    {
        if (image == _selected)
            return;
        if (_selected != null)
            _selected.color = _normalColor;

        _selected = image;
        _normalColor = image.color;
        image.color = selectColor;
    }
}

/*
 * Shows one palette color as a swatch. When clicked, it reports that color to the controller,
 * which records it as the new category's color and tints the preview. InitializeColorSelect sets
 * both the color and the controller, so it must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewCategoryColorSelectController : MonoBehaviour
{
    public Image MainImage;
    public Shader MainShader;

    private const float COLOR_DIFF = 0.000001f;

    private Color _mainColor;
    private UICategoriesController _uiCategoriesController;
 
    public void InitializeColorSelect(Color color, UICategoriesController uiCategoriesController)
    {
        _mainColor = color;
        _uiCategoriesController = uiCategoriesController;

        SetColor(color);
    }

    public void ColorSelectOnClick()
    {
        _uiCategoriesController.ClickColorSelect(_mainColor);
    }

    private void SetColor (Color color)
    {
        MainImage.color = color;
    }

    private Color RandomizeColor(Color mainColor, float diff)
    {
        float r = mainColor.r;
        float g = mainColor.g;
        float b = mainColor.b;

        return new Color(r, g, b, 1);
    }
}

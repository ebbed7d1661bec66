/*
 * Toggles one animation in or out of the new-category selection. Each click flips the selected
 * flag, tints the row, and adds the animation to or removes it from the controller's pending list.
 */
using UnityEngine;
using UnityEngine.UI;

public class UINewCategoryAnimationSelectController : MonoBehaviour
{
    public Image AnimationSelectImage;
    public Text AnimationSelectName;

    public Color SelectedColor;

    private bool _selected = false;
    private Color _normalColor;
    
    private Anim _animation;
    private UICategoriesController _uiCategoriesController;
    
    private void Awake()
    {
        // Captured in Awake, before any click recolors the image, so deselecting restores the
        // prefab's own color.
        _normalColor = AnimationSelectImage.color;
    }

    public void InitializeAnimationSelect(Anim anim, UICategoriesController uiCategoriesController)
    {
        _animation = anim;
        _uiCategoriesController = uiCategoriesController;

        AnimationSelectName.text = anim.Name;   
    }

    public void AnimationSelectClick()
    {
        _selected = !_selected;

        if(_selected)
        {
            AnimationSelectImage.color = SelectedColor;
            _uiCategoriesController.AddNewCategoryAnimation(_animation);
        }
        else
        {
            AnimationSelectImage.color = _normalColor;
            _uiCategoriesController.DeleteAnimationFromNewCategory(_animation);
        }
    }
}

/*
 * Shows one animation name in a category's view. When clicked, it passes the stored
 * CategoryAnimation back to the controller, which plays it and closes the screens if playing
 * succeeds. InitializeAnimation must run before any click.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDisplayCategoryAnimation : MonoBehaviour
{
    [Header("UI Elements")]
    public Text AnimationName;

    private AnimationCategories.CategoryAnimation _categoryAnim;
    private UICategoriesController _uiCategoriesController;

    public void InitializeAnimation(AnimationCategories.CategoryAnimation anim, UICategoriesController categoriesController)
    {
        _categoryAnim = anim;
        _uiCategoriesController = categoriesController;

        AnimationName.text = anim.Name;
    }
    
	public void AnimationOnClick()
    {
        _uiCategoriesController.DisplayCategoryAnimationClick(_categoryAnim);
    }
}

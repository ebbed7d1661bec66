/*
 * One row of the categories tree. Which InitializeElement overload is called makes the row the
 * root, a category or an animation. A click asks the tree controller to act: an animation row
 * plays its animation by name, while category and root rows toggle between adding and removing
 * their children. That toggle is tracked by _expanded, which starts true only for the root.
 */
using UnityEngine;
using UnityEngine.UI;
using AnimationCategories;

/// <summary>
/// One row of the categories tree: the root, a category or an animation; a click expands, collapses
/// or plays.
/// </summary>
public class TreeElemnt : MonoBehaviour
{
    public Text NameText;
    public GameObject ParentGO;

    TreeCategoriesController _tree;
    Category _category;
    CategoryAnimation _animation;
    bool _expanded;

    public void InitializeElement(TreeCategoriesController tree)
    {
        _expanded = true;
        Init(tree, null, "All categories");
    }

    public void InitializeElement(Category category, TreeCategoriesController tree, GameObject parent)
    {
        _category = category;
        Init(tree, parent, category.Name);
    }

    public void InitializeElement(CategoryAnimation anim, TreeCategoriesController tree, GameObject parent)
    {
        _animation = anim;
        Init(tree, parent, anim.Name);
    }

    void Init(TreeCategoriesController tree, GameObject parent, string shownName)
    {
        _tree = tree;
        ParentGO = parent;
        NameText.text = shownName;
        gameObject.name = shownName;
    }

    public Category GetCategory()
    {
        return _category;
    }

    public void OnClick()
    {
        if (_animation != null)
            _tree.AnimationClick(_animation.Name);
        else if (_category != null)
        {
            if (_expanded)
                _tree.DeleteCategoryAnimations(this);
            else
                _tree.AddCategoryAnimations(this);
        }
        else if (_expanded)
            _tree.DeleteCategoriesChild();
        else
            _tree.AddCategories();

        // Flipped on every click, animation rows included, although OnClick never reads it for
        // those rows.
        _expanded = !_expanded;
    }
}

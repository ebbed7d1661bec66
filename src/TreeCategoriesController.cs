/*
 * Builds a flat list of rows under Parent that reads as a tree: a root row, one row per stored
 * category, and animation rows inserted directly below a category when it is expanded. Rows are
 * ordered by sibling index rather than nested. Each row's TreeElemnt is given the object it hangs
 * under, so its animation rows can later be found and removed. After every insert or delete, the
 * height of Parent is recomputed from the rows' LayoutElement heights and the layout spacing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AnimationCategories;

public class TreeCategoriesController : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject CategoriesPrefab;
    public GameObject CategoryPrefab;
    public GameObject CategoryAnimationPrefab;

    [Header("Elements")]
    public Transform Parent;

    [Header("Links")]
    public UICategoriesController UICategoriesController;

    /// <summary>
    /// This root row is recreated by DeleteAllCategories, and every category row is placed after
    /// it.
    /// </summary>
    private GameObject _categoriesTreeParent;
    
    public void AddCategories()
    {
        DeleteAllCategories();

        List<Category> categories = CategoriesControllerNew.Categories.GetCategories();
        Transform topElement = _categoriesTreeParent.transform;

        foreach (Category category in categories)
        {
            GameObject go = InstantiateCategory(category, _categoriesTreeParent);
            AddElementUnder(go, topElement);
            // Each new row goes after the previous one, so the rows keep the store's order.
            topElement = go.transform;
        }

        RecalculateLayoutHeight();
    }

    private void InstantiateCategoriesPrefab()
    {
        _categoriesTreeParent = Instantiate(CategoriesPrefab);
        _categoriesTreeParent.transform.SetParent(Parent);
        _categoriesTreeParent.transform.localScale = Vector3.one;
        _categoriesTreeParent.GetComponent<TreeElemnt>().InitializeElement(this);
    }

    public void DeleteAllCategories()
    {
        for (int i = Parent.childCount - 1; i >= 0; i--)
        {
            // DestroyImmediate makes Parent.childCount drop at once, which matters because
            // RecalculateLayoutHeight counts the children in the same call.
            DestroyImmediate(Parent.GetChild(i).gameObject);
        }

        InstantiateCategoriesPrefab();
        RecalculateLayoutHeight();
    }

    public void DeleteCategoriesChild()
    {
        for(int i = Parent.childCount - 1; i >=0; i--)
        {
            if(Parent.GetChild(i).gameObject != _categoriesTreeParent)
            {
                DestroyImmediate(Parent.GetChild(i).gameObject);
            }
        }

        RecalculateLayoutHeight();
    }

    public void AddCategoryAnimations(TreeElemnt category)
    {
        List<AnimationCategories.CategoryAnimation> anims = CategoriesControllerNew.Categories.GetCategoryAnimations(category.GetCategory().Name);
        Transform topElement = category.transform;

        foreach (AnimationCategories.CategoryAnimation anim in anims)
        {
            GameObject go = InstantiateAnimation(anim, category.gameObject);
            AddElementUnder(go, topElement);
            topElement = go.transform;
        }

        RecalculateLayoutHeight();       
    }

    public void DeleteCategoryAnimations(TreeElemnt category)
    {
        for (int i = Parent.childCount - 1; i >= 0; i--)
        {
            // Each child of Parent is expected to carry a TreeElemnt. A row is removed when its
            // ParentGO is this category's object, the one passed as parentGO in
            // AddCategoryAnimations.
            if(Parent.GetChild(i).gameObject.GetComponent<TreeElemnt>().ParentGO == category.gameObject)
            {
                DestroyImmediate(Parent.GetChild(i).gameObject);
            }
        }

        RecalculateLayoutHeight();
    }

    public void AnimationClick(string animationName)
    {
        UICategoriesController.DisplayCategoryAnimationClick(animationName);
    }

    public void AddElementUnder(GameObject element, Transform topElement)
    {
        // Example: with rows root at 0, A at 1 and B at 2, expanding A places its first animation
        // at 2 and the next at 3, pushing B to 4.
        element.transform.SetSiblingIndex(topElement.transform.GetSiblingIndex() + 1);
    }

    public GameObject InstantiateCategory(Category category, GameObject parentGO)
    {
        GameObject go = Instantiate(CategoryPrefab);
        go.transform.SetParent(Parent);
        go.transform.localScale = Vector3.one;
        go.GetComponent<TreeElemnt>().InitializeElement(category, this, parentGO);

        return go;
    }

    public GameObject InstantiateAnimation(CategoryAnimation anim, GameObject parentGO)
    {
        GameObject go = Instantiate(CategoryAnimationPrefab);
        go.transform.SetParent(Parent);
        go.transform.localScale = Vector3.one;
        go.GetComponent<TreeElemnt>().InitializeElement(anim, this, parentGO);

        return go;
    }

    private void RecalculateLayoutHeight()
    {
        float height = 0;

        for(int i = Parent.childCount -1; i>=0; i--)
        {
            // Each child is expected to carry a LayoutElement whose minHeight is its row height.
            height += Parent.GetChild(i).gameObject.GetComponent<LayoutElement>().minHeight;
        }

        // Adds one gap between each two rows: 3 rows of 40 with spacing 5 give 120 + 10 = 130.
        height += Parent.GetComponent<VerticalLayoutGroup>().spacing * (Parent.childCount - 1);

        RectTransform rt = Parent.GetComponent<RectTransform>();
        rt.sizeDelta= new Vector2(rt.sizeDelta.x, height);
    }
}

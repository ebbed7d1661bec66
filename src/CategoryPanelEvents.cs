/*
 * Handles clicks and hover on one category panel. A click swaps the categories view for the
 * bundles view, rebinds the shared delete button to this category and asks the loader to show its
 * bundles, while hover toggles the Animator's Rise flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CategoryPanelEvents : MonoBehaviour
{
    public CategoriesHolder holder;
    public CategoriesController loader;
    public string CategoryName;    
    private Animator animator;

    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    public void OnClick()
    {
        holder.CategoriesPanel.SetActive(false);
        holder.CategoryBundlesPanel.SetActive(true);
        // The listener of the category opened before is removed, so DeleteCategory deletes only
        // this one.
        holder.DeleteCategory.onClick.RemoveAllListeners();
        // The lambda reads CategoryName when the button is pressed, not when the listener is
        // bound.
        holder.DeleteCategory.onClick.AddListener(() => { loader.Delete(CategoryName); });
        loader.LoadBundlesFromCategory(CategoryName);        
    }

    public void OnHover(BaseEventData data)
    {
        animator.SetBool("Rise", true);        
    }

    public void OnLeave(BaseEventData data)
    {
        animator.SetBool("Rise", false);        
    }
}

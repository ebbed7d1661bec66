/*
 * Switches between the category list, a category's bundle list and the create-new panel, first
 * rebuilding the category panels through the CategoriesController on the same GameObject. Leaving
 * the creation panel sets the list Animator's "Out" flag and hides the creation panel after a
 * coroutine waits a fixed 1.06 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CategoriesHolder : MonoBehaviour
{
    public GameObject CategoriesPanel;
    public GameObject CategoryBundlesPanel;
    public GameObject CreateNewPanel;
    public Button DeleteCategory;

    public void GotoCreationPanel()
    {
        CreateNewPanel.SetActive(true);
        CategoriesPanel.GetComponent<Animator>().SetBool("Out", false);
    }

    public void GotoCategoriesPanel()
    {
        GetComponent<CategoriesController>().GenerateCategories();
        CategoriesPanel.GetComponent<Animator>().SetBool("Out", true);
        StartCoroutine(ActivateAfterAnim());
    }

    public void GoToCategoriesPanelFromCategory()
    {
        GetComponent<CategoriesController>().GenerateCategories();
        CategoriesPanel.SetActive(true);
        CategoryBundlesPanel.SetActive(false);
    }

    public IEnumerator ActivateAfterAnim()
    {
        yield return new WaitForSeconds(1.06f);
        CreateNewPanel.SetActive(false);
    }

}

/*
 * Parents animation entries under this object at unit scale or removes them all, then has
 * UIAnimationsLayoutScaler recompute the grid height.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnimSpawner : MonoBehaviour
{
    UIAnimationsLayoutScaler _layoutScaler;

    void Start()
    {
        _layoutScaler = GetComponent<UIAnimationsLayoutScaler>();
    }

    public void AddAnim(GameObject anim)
    {
        anim.transform.SetParent(transform);
        anim.transform.localScale = Vector3.one;

        _layoutScaler.ResizeAnimations();
    }
    
    public void ClearAllAnimations()
    {
        // Walks children from last to first, so each removal leaves the indices still to visit
        // unchanged.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(transform.GetChild(i).gameObject);
        }

        _layoutScaler.ResizeAnimations();
    }
}

/*
 * Sizes a grid container's height to fit its children: the row count is the child count divided by
 * HorisontalAnimCount, rounded up, and the height never drops below the height the container had
 * at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAnimationsLayoutScaler : MonoBehaviour
{
    public float VerticalAnimCount = 4;
    public int HorisontalAnimCount = 4;
    public float MinHeight = 0;

    RectTransform _rectTransform;

    void Start()
    {
        Initializing();

        ResizeAnimationsLayoutGrid(transform.childCount / HorisontalAnimCount + (transform.childCount % HorisontalAnimCount > 0 ? 1 : 0));
    }

    void Initializing()
    {
        _rectTransform = GetComponent<RectTransform>();
        MinHeight = _rectTransform.sizeDelta.y;
    }

    public void ResizeAfterDownloading()
    {
        Debug.Log("Animations Resize stop!");
        ResizeAnimationsLayoutGrid(transform.childCount / HorisontalAnimCount + (transform.childCount % HorisontalAnimCount > 0 ? 1 : 0));
    }

    public void ResizeAnimationsLayoutGrid(int animCount)
    {
        float spacingY = GetComponent<GridLayoutGroup>().spacing.y;
        float cellSizeY = GetComponent<GridLayoutGroup>().cellSize.y;
        // Height is the cell rows plus a spacing gap above, between and below them, plus top
        // padding: 3 rows of 100 with spacing 10 and padding 5 give 300 + 40 + 5 = 345.
        float newSizeY = cellSizeY * animCount + (animCount + 1) * spacingY + GetComponent<GridLayoutGroup>().padding.top;

        if (newSizeY < MinHeight)
            newSizeY = MinHeight;

        _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, newSizeY);
    }

    /// <summary>
    /// Repeats the rows-and-height computation directly; e.g. 9 children at 4 per row give 2 + 1 =
    /// 3 rows.
    /// </summary>
    public void ResizeAnimations()
    {
        // The rounded-up row count, as in Start.
        int animCount = transform.childCount / HorisontalAnimCount + (transform.childCount % HorisontalAnimCount > 0 ? 1 : 0);

        float spacingY = GetComponent<GridLayoutGroup>().spacing.y;
        float cellSizeY = GetComponent<GridLayoutGroup>().cellSize.y;
        float newSizeY = cellSizeY * animCount + (animCount + 1) * spacingY + GetComponent<GridLayoutGroup>().padding.top;

        if (newSizeY < MinHeight)
            newSizeY = MinHeight;

        _rectTransform.sizeDelta = new Vector2(_rectTransform.sizeDelta.x, newSizeY);
    }
}

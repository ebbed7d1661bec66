/*
 * Selects an animation button from its list: on Awake a button marked Selected clears the current
 * actions and asks the parent AnimationsSelectController to highlight its second child's Image in
 * AnimationSelectColor.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimationButtonController : MonoBehaviour
{
    public string XmlFileName;
    public Color AnimationSelectColor;
    public bool Selected;

    Image _selectImage;
    Color _normalColor;

    void Awake()
    {
        _selectImage = transform.GetChild(1).GetComponent<Image>();
        if (Selected)
            LoadXml();
    }

    public void LoadXml()
    {
        ActionsController.Instance.ClearActions();
        transform.parent.gameObject.GetComponent<AnimationsSelectController>().SelectNewAnimation(_selectImage, AnimationSelectColor);
    }
}

/*
 * Plays an info animation on pointer hover, firing the Animator's ShowInfo trigger when the
 * pointer enters and HideInfo when it leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIAnimShowInfo : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    Animator _anim;

    void Start()
    {
        _anim = GetComponent<Animator>();
    }

    public void OnPointerEnter(PointerEventData e)
    {
        _anim.SetTrigger("ShowInfo");
    }

    public void OnPointerExit(PointerEventData e)
    {
        _anim.SetTrigger("HideInfo");
    }
}

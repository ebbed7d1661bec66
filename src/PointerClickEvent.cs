using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onPointerClick when this object is clicked.
/// </summary>
public class PointerClickEvent : MonoBehaviour, IPointerClickHandler
{
    public SelectEvent.EventDataEvent onPointerClick = new SelectEvent.EventDataEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        onPointerClick.Invoke(eventData);
    }
}

using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onDeselect when the event system deselects this object.
/// </summary>
public class DeselectEvent : MonoBehaviour, IDeselectHandler
{
    public SelectEvent.EventDataEvent onDeselect = new SelectEvent.EventDataEvent();

    public void OnDeselect(BaseEventData eventData)
    {
        onDeselect.Invoke(eventData);
    }
}

using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// Raises onSelect when the event system selects this object.
/// </summary>
public class SelectEvent : MonoBehaviour, ISelectHandler
{
    [Serializable]
    public class EventDataEvent : UnityEvent<BaseEventData> {}

    public EventDataEvent onSelect = new EventDataEvent();

    public void OnSelect(BaseEventData eventData)
    {
        onSelect.Invoke(eventData);
    }
}

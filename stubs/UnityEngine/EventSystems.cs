// Stand-in for UnityEngine.EventSystems: EventSystem, handler interfaces, event data,
// ExecuteEvents, EventTrigger.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems;

public interface IEventSystemHandler { }
public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

public abstract class AbstractEventData
{
    public virtual void Use() => used = true;
    public virtual bool used { get; private set; }
}

public class BaseEventData : AbstractEventData
{
    /// <summary>
    /// The event system argument is dropped here, while Unity's BaseEventData keeps it.
    /// </summary>
    public BaseEventData(EventSystem eventSystem) { }
}

public class PointerEventData : BaseEventData
{
    public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    public Vector2 position { get; set; }
}

/// <summary>Base of the UI components.</summary>
public class UIBehaviour : MonoBehaviour
{
    public virtual bool IsActive() => isActiveAndEnabled;
}

/// <summary>Keeps the selected object; `current` is the enabled one.</summary>
public class EventSystem : UIBehaviour
{
    GameObject m_Selected;

    public static EventSystem current { get; set; }
    public GameObject currentSelectedGameObject => m_Selected;

    protected virtual void OnEnable() => current = this;
    protected virtual void OnDisable()
    {
        // Unity keeps a list of enabled event systems and makes another one current when this one
        // is disabled; this stub leaves current null instead.
        if (current == this) current = null;
    }

    public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));
    /// <summary>
    /// Unity guards against a selection made from inside a select or deselect handler and logs an
    /// error; this stub has no such guard, so a handler that selects again runs the nested change
    /// in full.
    /// </summary>
    public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
    {
        if (selected == m_Selected) return;
        var old = m_Selected;
        m_Selected = selected;
        ExecuteEvents.Execute(old, pointer, ExecuteEvents.deselectHandler);
        ExecuteEvents.Execute(selected, pointer, ExecuteEvents.selectHandler);
    }
}

/// <summary>Sends an event to the handlers among a GameObject's components.</summary>
public static class ExecuteEvents
{
    public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

    public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick((PointerEventData)d);
    public static EventFunction<IPointerEnterHandler> pointerEnterHandler { get; } = (h, d) => h.OnPointerEnter((PointerEventData)d);
    public static EventFunction<IPointerExitHandler> pointerExitHandler { get; } = (h, d) => h.OnPointerExit((PointerEventData)d);
    public static EventFunction<ISelectHandler> selectHandler { get; } = (h, d) => h.OnSelect(d);
    public static EventFunction<IDeselectHandler> deselectHandler { get; } = (h, d) => h.OnDeselect(d);

    public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
    {
        if (target == null || !target.activeInHierarchy) return false;
        bool handled = false;
        foreach (var c in target.m_Components.ToArray())
        {
            if (!(c is T h) || !c || (c is Behaviour b && !b.isActiveAndEnabled)) continue;
            handled = true;
            try { functor(h, eventData); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
        return handled;
    }
}

public enum EventTriggerType
{
    PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select,
    Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel
}

/// <summary>
/// Invokes the callbacks of its entries for the pointer and selection events it receives.
/// </summary>
public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
    IPointerClickHandler, ISelectHandler, IDeselectHandler
{
    [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }

    [Serializable]
    public class Entry
    {
        public EventTriggerType eventID = EventTriggerType.PointerClick;
        public TriggerEvent callback = new TriggerEvent();
    }

    [SerializeField] List<Entry> m_Delegates = new List<Entry>();
    public List<Entry> triggers { get => m_Delegates; set => m_Delegates = value; }

    /// <summary>
    /// Only the seven pointer and selection handlers below call this method. Unity's EventTrigger
    /// also handles drag, drop, scroll, update-selected, move, submit, cancel and the other listed
    /// IDs, but entries with those IDs are never invoked in this stub.
    /// </summary>
    void Execute(EventTriggerType id, BaseEventData eventData)
    {
        foreach (var e in m_Delegates.ToArray())
            if (e.eventID == id) e.callback.Invoke(eventData);
    }

    public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
    public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
    public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
    public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
    public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
    public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
    public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
}

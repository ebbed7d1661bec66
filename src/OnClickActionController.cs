/*
 * Turns each pointer click on this object into an undo/redo step. Redo replays onPointerClickEvent
 * and Undo fires undoEvent, both with the click's event data.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class OnClickActionController : MonoBehaviour
{
    [System.Serializable]
    public class myBaseEvent : UnityEvent<BaseEventData>
    { }

    [SerializeField]
    public myBaseEvent onPointerClickEvent = new myBaseEvent();

    [SerializeField]
    public myBaseEvent undoEvent = new myBaseEvent();

	private void Start()
	{
		// The click listener is added at Start, so clicks before then are not recorded.
		var pointerClickEvent = gameObject.AddComponent<PointerClickEvent>();
		pointerClickEvent.onPointerClick.AddListener((eventData) =>
		{
			AddUndoRedoActions(eventData);
		});
	}

	/// <summary>
	/// Recording fires neither event; onPointerClickEvent runs only on a later Redo.
	/// </summary>
	private void AddUndoRedoActions(BaseEventData eventData)
	{
		ActionsController.Instance.BasicEventAction(() =>
		{
			undoEvent.Invoke(eventData);
		},
		() =>
		{
			onPointerClickEvent.Invoke(eventData);
		});
	}
}

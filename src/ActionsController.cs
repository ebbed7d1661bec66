/*
 * Keeps a linear undo/redo history of Action objects and replays it on Ctrl+Z and Ctrl+Shift+Z.
 * Each recording method builds an Action whose Redo and Undo listeners capture the values given at
 * record time, then hands it to AddAction. _actions and _currentPointer share one invariant:
 * entries below the pointer are applied, and entries at or above it can be redone. A static
 * counter goes up on adds and redos and down on undos, and tells whether the state differs from
 * the last reset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class ActionsController : MonoBehaviour
{
	private static ActionsController msInstance = null;

	public static ActionsController Instance
	{
		get
		{
			return msInstance;
		}
	}

	private List<Action> _actions = new List<Action>();
	/// <summary>
	/// Index of the next slot to fill, which equals the number of applied steps; it stays between 0
	/// and _actions.Count.
	/// </summary>
	private int _currentPointer = 0;
	/// <summary>
	/// Static, so every instance shares it. It can drop below zero when undoing past the last
	/// reset: after a reset, one Undo gives -1 and HasChangesAfterSave is true, and a Redo brings
	/// it back to 0.
	/// </summary>
	private static int changesCountAfterSave = 0;

	public static bool HasChangesAfterSave { get { return changesCountAfterSave != 0; } }

	/// <summary>
	/// The first instance to wake becomes Instance and later ones leave it unchanged, but each
	/// Awake still resets the shared counter.
	/// </summary>
	private void Awake()
	{
		if (msInstance == null)
		{
			msInstance = this;
		}

		ResetChangesCounter();
	}

	public void AddAction(Action action)
	{
		// Recording a new step discards everything from the pointer on, so undone steps can no
		// longer be redone. For example, with 5 steps and the pointer at 3, entries 3 and 4 are
		// removed before the add.
		if(_currentPointer >= 0 && _actions.Count >= _currentPointer)
		{
			_actions.RemoveRange(_currentPointer, _actions.Count - _currentPointer);
		}

		_actions.Add(action);
		_currentPointer++;
		changesCountAfterSave++;
	}

	public void Undo()
	{
		// Does nothing when no step is applied; otherwise it runs the Undo of the step just below
		// the pointer.
		if (_currentPointer - 1 >= 0 && _actions.Count > 0)
		{
			_actions[_currentPointer - 1].Undo.Invoke();
			_currentPointer--;
			changesCountAfterSave--;
		}
	}

	public void Redo()
	{
		// Does nothing when every recorded step is already applied.
		if (_currentPointer < _actions.Count)
		{
			_actions[_currentPointer].Redo.Invoke();
			_currentPointer++;
			changesCountAfterSave++;
		}
	}

	public static void ResetChangesCounter()
	{
		changesCountAfterSave = 0;
	}

    private void Update()
    {
		// Ctrl+Shift+Z is checked first and returns, so the same key press is not also handled as
		// Ctrl+Z below.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) &&
		(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))
        {
			if (Input.GetKeyDown(KeyCode.Z))
			{
				// Moves the UI selection to this object before the step is replayed.
				DeselectSelectedElement();
				Redo();
				return;
			}	
		}
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && Input.GetKeyDown(KeyCode.Z))
		{
			DeselectSelectedElement();
			Undo();
		}

	}

	/// <summary>
	/// Empties the history and the pointer but leaves the static change counter as it is.
	/// </summary>
	public void ClearActions()
    {
		_actions.Clear();
		_currentPointer = 0;
    }

	private void DeselectSelectedElement()
    {
		EventSystem.current.SetSelectedGameObject(gameObject, new BaseEventData(EventSystem.current));
	}

	public void InstalFilter(string filterName)
	{
		Action action = new Action();
		// The cell is looked up once, here, and captured, so both replays touch this same cell.
		FilterCell cell = FilterPanelController.Instance.GetCellWithFilter(filterName);
		action.Redo.AddListener(() =>
		{
			// IsNeedAddAction is off only while the toggle changes and is set back afterwards, so
			// the replayed change runs with the flag cleared.
			FilterPanelController.Instance.IsNeedAddAction = false;
			cell.installedToggle.isOn = true;
			FilterPanelController.Instance.IsNeedAddAction = true;
		});
		action.Undo.AddListener(() =>
		{
			FilterPanelController.Instance.IsNeedAddAction = false;
			cell.installedToggle.isOn = false;
			FilterPanelController.Instance.IsNeedAddAction = true;
		});
		AddAction(action);
	}

	public void DeinstalFilter(FilterData filterData)
	{
		Action action = new Action();
		FilterCell cell = FilterPanelController.Instance.GetCellWithFilter(filterData.name);
		action.Redo.AddListener(() =>
		{
			FilterPanelController.Instance.IsNeedAddAction = false;
			cell.installedToggle.isOn = false;
			FilterPanelController.Instance.IsNeedAddAction = true;
		});
		// The snapshot is taken now so that Undo can copy the filter's settings back into the same
		// FilterData object before the toggle is turned on again.
		FilterData dataToRestore = new FilterData();
		dataToRestore.copyValuesFrom(filterData);

		action.Undo.AddListener(() =>
		{
			filterData.copyValuesFrom(dataToRestore);
			FilterPanelController.Instance.IsNeedAddAction = false;
			cell.installedToggle.isOn = true;
			FilterPanelController.Instance.IsNeedAddAction = true;
		});
		AddAction(action);
	}

	public void ChangeFieldValue(string filterName, string fieldName, object currVal, object newVal)
	{
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			// Both values are captured at record time: Redo applies newVal and Undo applies
			// currVal.
			FilterPanelController.Instance.settingsController.SetFieldValue(filterName, fieldName, newVal);
		});
		action.Undo.AddListener(() =>
		{
			FilterPanelController.Instance.settingsController.SetFieldValue(filterName, fieldName, currVal);
		});
		AddAction(action);
	}

	public void ChangeInputField(InputField inputField, string currVal, string newVal)
	{
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			inputField.text = newVal;
		});
		action.Undo.AddListener(() =>
		{
			inputField.text = currVal;
		});
		AddAction(action);
	}

	public void ChangeNavBarButton(NavBarController navBar, NavBarButton currButton, NavBarButton newButton)
    {
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			navBar.Activate(newButton, false);
		});
		action.Undo.AddListener(() =>
		{
			navBar.Activate(currButton, false);
		});
		AddAction(action);
	}

	public void ChangeToggle(Toggle toggle)
	{
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			// Redo and Undo each flip the current state, since undoing one flip is another flip.
			toggle.isOn = !toggle.isOn;
		});
		action.Undo.AddListener(() =>
		{
			toggle.isOn = !toggle.isOn;
		});
		AddAction(action);
	}

	/// <summary>
	/// Recording calls neither callback; redoAction first runs only on a later Redo.
	/// </summary>
	public void BasicEventAction(UnityAction undoAction, UnityAction redoAction)
	{
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			redoAction.Invoke();
		});
		action.Undo.AddListener(() =>
		{
			undoAction.Invoke();
		});
		AddAction(action);
	}

	public void ChangeActiveLight(LightCubeMovement lightController, BulbController currBulb, BulbController newBulb)
	{
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			lightController.SelectNewLight(newBulb, false);
		});
		action.Undo.AddListener(() =>
		{
			lightController.SelectNewLight(currBulb, false);
		});
		AddAction(action);
	}

	public void ChangeDropdown(Dropdown dropdown, int currVal, int newVal)
    {
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			// The last persistent listener is paused around the value change, so setting the value
			// from code does not run it.
			StopDropdownOnValueChangeActions(dropdown.onValueChanged);
			dropdown.value = newVal;
			StartDropdownOnValueChangeActions(dropdown.onValueChanged);
		});
		action.Undo.AddListener(() =>
		{
			StopDropdownOnValueChangeActions(dropdown.onValueChanged);
			dropdown.value = currVal;
			StartDropdownOnValueChangeActions(dropdown.onValueChanged);
		});
		AddAction(action);
	}

	public void ChangeColor(UnityAction<Color> colorAction, Color currColor, Color newColor)
    {
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			colorAction(newColor);
		});
		action.Undo.AddListener(() =>
		{
			colorAction(currColor);
		});
		AddAction(action);
	}

	/// <summary>
	/// The arrays are kept by reference, not copied, so any later writes into them appear when the
	/// step is replayed.
	/// </summary>
	public void ChangeMagicWandTexture(UnityAction<Color[]> changeAction, Color[] currTexture, Color[] newTexture)
    {
		Action action = new Action();
		action.Redo.AddListener(() =>
		{
			changeAction(newTexture);
		});
		action.Undo.AddListener(() =>
		{
			changeAction(currTexture);
		});
		AddAction(action);
	}

	//GLOBAL FUNCTIONS
	public static void StopDropdownOnValueChangeActions(Dropdown.DropdownEvent dropdownEvent)
    {
		// Turns off only the last persistent listener; the others keep their state.
		dropdownEvent.SetPersistentListenerState(dropdownEvent.GetPersistentEventCount() - 1, 
			UnityEventCallState.Off);
    }

	public static void StartDropdownOnValueChangeActions(Dropdown.DropdownEvent dropdownEvent)
    {
		// Sets every persistent listener to run in editor and runtime, whatever state each had
		// before the stop.
		for (int i = 0; i < dropdownEvent.GetPersistentEventCount(); i++)
			dropdownEvent.SetPersistentListenerState(i, UnityEventCallState.EditorAndRuntime);
	}

}

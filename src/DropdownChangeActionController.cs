/*
 * Records each dropdown selection change as an undoable step that goes from the previous value to
 * the new one.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropdownChangeActionController : MonoBehaviour
{
	private Dropdown _dropdown;
	private int _prevVal;

	private void Awake()
	{
		Initializing();
	}

	private void Initializing()
	{
		_dropdown = GetComponent<Dropdown>();
		_prevVal = _dropdown.value;
	}

	public void DropdownOnChange()
	{
		ActionsController.Instance.ChangeDropdown(_dropdown, _prevVal, _dropdown.value);
		// The value is updated after recording, so the next change uses this value as its undo
		// target.
		_prevVal = _dropdown.value;
	}
}

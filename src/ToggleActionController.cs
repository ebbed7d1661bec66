/*
 * Records every pointer click on this object's Toggle as an undoable toggle flip.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleActionController : MonoBehaviour
{
	private Toggle _toggle;

    void Start()
    {
		_toggle = GetComponent<Toggle>();
		InitializeActions();
    }

	private void InitializeActions()
    {
		var pointerClickEvent = gameObject.AddComponent<PointerClickEvent>();
		pointerClickEvent.onPointerClick.AddListener((eventData) =>
		{
			ToggleClick();
		});
	}

	/// <summary>
	/// The Toggle changes its own state on the click; this call only records a flip that can be
	/// replayed.
	/// </summary>
	public void ToggleClick()
    {
		ActionsController.Instance.ChangeToggle(_toggle);
    }
}

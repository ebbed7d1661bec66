/*
 * Remembers the InputField's text when the field is selected and, when it is deselected, passes
 * the remembered text and the current text to ActionsController.Instance.ChangeInputField.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputFieldActionController : MonoBehaviour
{
    private InputField _input;
    private string _prevVal;

    private void Start()
    {
        Initialization();
        InitializeUndoRedo();
    }

    private void Initialization()
    {
        _input = GetComponent<InputField>();
    }

    private void InitializeUndoRedo()
    {
        // Select and deselect components are added at runtime, so the object needs no prior setup.
        SelectEvent selectEvent = gameObject.AddComponent<SelectEvent>();
        
        selectEvent.onSelect.AddListener( (eventData) => { StartChangeInput(); });
        
        DeselectEvent deselectEvent = gameObject.AddComponent<DeselectEvent>();
        
        deselectEvent.onDeselect.AddListener( (eventData) => { StopChangeInput(); });
    }

    private void StartChangeInput()
    {
        _prevVal = _input.text;
    }

    private void StopChangeInput()
    {
        // Runs on every deselect, even when the text is unchanged, and uses the value stored at
        // the last select.
        ActionsController.Instance.ChangeInputField(_input, _prevVal, _input.text);
    }
}

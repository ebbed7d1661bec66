/*
 * Exposes the five input fields of one blur's settings so that another component can attach
 * handlers to them. Each Set…Action method adds the given action as a listener to one field's
 * end-edit event, which passes the field's final text. The panel itself parses and stores nothing.
 * Calling a setter twice adds a second listener rather than replacing the first.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The input fields of a blur's settings; each hands its edited text to the given action.
/// </summary>
public class AnimatedBlurPanelController : MonoBehaviour
{
    /// <summary>
    /// Every field must be assigned before its setter is called, since each setter calls
    /// AddListener on its field directly.
    /// </summary>
    public InputField BeginTimeField;
    public InputField BlurTimeField;
    public InputField DurationField;
    public InputField ClearTimeField;
    public InputField CountField;

    public void SetBlurBeginTimeChangingAction(UnityAction<string> action)
    {
        BeginTimeField.onEndEdit.AddListener(action);
    }

    public void SetBlurTimeChangingAction(UnityAction<string> action)
    {
        BlurTimeField.onEndEdit.AddListener(action);
    }

    public void SetBlurDurationChangingAction(UnityAction<string> action)
    {
        DurationField.onEndEdit.AddListener(action);
    }

    public void SetClearTimeChangingAction(UnityAction<string> action)
    {
        ClearTimeField.onEndEdit.AddListener(action);
    }

    public void SetCountChangingAction(UnityAction<string> action)
    {
        CountField.onEndEdit.AddListener(action);
    }
}

/*
 * Edits the duration stored in ProjectSettingsController's general settings, which the Settings
 * property reads afresh on each use. Start shows the stored value. A committed edit is parsed,
 * stored, and passed to onTotalDurationValueChanged if anything has subscribed.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The video duration field; a valid new duration is stored and announced.
/// </summary>
public class GeneralVideoSettingsController : MonoBehaviour
{
    internal UnityAction<float> onTotalDurationValueChanged;

    public InputField DurationField;

    GeneralVideoSettings Settings
    {
        get { return ProjectSettingsController.Instance.data.generalVideoSettings; }
    }

    void Start()
    {
        ShowDuration();
    }

    public void OnDurationEndEdit(string text)
    {
        float value;
        // Text such as abc, 0 or -2 is rejected, and the field shows the stored duration again.
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) || value <= 0)
        {
            ShowDuration();
            return;
        }

        Settings.duration = value;
        if (onTotalDurationValueChanged != null)
        {
            onTotalDurationValueChanged(value);
        }
    }

    void ShowDuration()
    {
        DurationField.text = Settings.duration.ToString(CultureInfo.InvariantCulture);
    }
}

/*
 * Drives a progress bar and a "value / max" label for a render. InitializeRecord sets the bar's
 * range and position, each IncrementRecordProgress moves it one step, and AnimationStartPlay
 * rewinds it to the minimum. Every change rewrites the label.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel that shows the progress of a render, one step per captured frame.
/// </summary>
public class RecordingPanelController : MonoBehaviour
{
    public static RecordingPanelController Instance;

    public GameObject Panel;
    public Slider Progress;
    public Text ProgressText;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    public void Show(bool show)
    {
        Panel.SetActive(show);
    }

    public void AnimationStartPlay()
    {
        Progress.value = Progress.minValue;
        ShowProgress();
    }

    public void InitializeRecord(float min, float max, float value)
    {
        Progress.minValue = min;
        Progress.maxValue = max;
        Progress.value = value;
        ShowProgress();
    }

    public void IncrementRecordProgress()
    {
        // Slider clamps to maxValue, so with range 0..100 a call at 100 leaves 100 and the label
        // stays "100 / 100".
        Progress.value += 1;
        ShowProgress();
    }

    void ShowProgress()
    {
        ProgressText.text = string.Format(CultureInfo.InvariantCulture, "{0} / {1}", Progress.value, Progress.maxValue);
    }
}

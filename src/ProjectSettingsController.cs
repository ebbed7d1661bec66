/*
 * Keeps the project's settings in one data object that the time line list fills: adding or moving
 * an effect time line stores its range under its name, and removing one drops its entry. Total
 * duration changes from the general video settings go straight to the camera controller through
 * the handler added in Start. Only the first instance to wake becomes the shared Instance, but
 * every instance wires its own callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the project's settings: the video duration and the time range of each effect.
/// </summary>
public class ProjectSettingsController : MonoBehaviour
{
    public static ProjectSettingsController Instance;

    public ProjectSettingsData data = new ProjectSettingsData();
    public TimeLineListController timeLineListController;
    public GeneralVideoSettingsController generalVideoSettingsController;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        // Assigning through the indexer adds a new name or overwrites an existing one, so repeated
        // edits of one time line keep a single entry with the latest range.
        timeLineListController.onTimeLineValueChangedOrAdded = (name, min, max) => data.effectTimeLines[name] = new RangeOfTwoValue(min, max);
        timeLineListController.onRemoveTimeLine = name => data.effectTimeLines.Remove(name);
    }

    void Start()
    {
        generalVideoSettingsController.onTotalDurationValueChanged += value => CameraController.Instance.UpdateTimeToPlay(value);
    }
}

[Serializable]
public class ProjectSettingsData
{
    public GeneralVideoSettings generalVideoSettings = new GeneralVideoSettings();
    public Dictionary<string, RangeOfTwoValue> effectTimeLines = new Dictionary<string, RangeOfTwoValue>();
}

[Serializable]
public class GeneralVideoSettings
{
    public float duration = 5f;
}

/*
 * Fills a preset dropdown from RecordingSettingsController.videoResolutionList and mirrors the
 * chosen preset into the width and height fields. The square custom preset is the only one whose
 * width can be edited, and a typed width is clamped and then written back into that shared
 * dictionary. onResolutionChanged reports the caption of the chosen preset.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VideoResolutionController : MonoBehaviour
{

    [System.Serializable]
    public class OnResolutionChanged : UnityEvent<string>
    {
    }

    [SerializeField]
    private Dropdown resolutionPresets;

    [SerializeField]
    private InputField resolutionWidth;

    [SerializeField]
    private InputField resolutionHeight;

    [SerializeField]
    [Range(100, 9999)]
    private int minSquareSize = 100;

    [SerializeField]
    [Range(100, 9999)]
    private int maxSquareSize = 9999;

    [SerializeField]
    internal OnResolutionChanged onResolutionChanged = new OnResolutionChanged();


    /// <summary>
    /// Options follow the dictionary's key order, and the index becomes -1 when resolutionName is
    /// not among the keys.
    /// </summary>
    internal void Init(string resolutionName)
    {
        // Populate dropdown with resolution
        var tmpArray = new string[RecordingSettingsController.videoResolutionList.Keys.Count];
        RecordingSettingsController.videoResolutionList.Keys.CopyTo(tmpArray, 0);

        resolutionPresets.ClearOptions();
        var dropdownOptions = new List<string>(tmpArray);
        resolutionPresets.AddOptions(dropdownOptions);

        resolutionPresets.value = dropdownOptions.FindIndex(option => option.Equals(resolutionName));
    }

    public void OnPresetChanged(int optionInx)
    {
        var option = resolutionPresets.options[optionInx].text;

        // Width is editable only for the square custom preset; height is never made editable here.
        resolutionWidth.interactable = option.Equals("Square (custom size)");

        // The lookup throws if the option text has no matching key.
        var newResolution = RecordingSettingsController.videoResolutionList[option];

        resolutionWidth.text = newResolution.x.ToString();
        resolutionHeight.text = newResolution.y.ToString();

        onResolutionChanged.Invoke(resolutionPresets.captionText.text);
    }

    public void OnEndChangeWidth(string inputValue)
    {
        // Text that is not a number, such as an empty field, counts as 0 and is clamped to the
        // minimum.
        int size;
        int.TryParse(inputValue, out size);

        // For example, "12000" becomes 9999 and "50" becomes 100 with the default limits.
        size = Mathf.Clamp(size, minSquareSize, maxSquareSize);

        resolutionWidth.text = size.ToString();
        // Height copies width, keeping the custom size square.
        resolutionHeight.text = size.ToString();

        // Writes into the shared dictionary, so later lookups of this preset return the new size.
        RecordingSettingsController.videoResolutionList["Square (custom size)"] = new Vector2(size, size);
    }
}

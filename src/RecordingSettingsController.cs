/*
 * Holds the render menu's choices. The frame rate is parsed from the text of the selected dropdown
 * option, the resolution is looked up from a preset name kept in step with the resolution control,
 * and the time to record is read from the camera controller. Start subscribes before calling Init,
 * so any change Init raises is also stored.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The render menu: frame rate and resolution preset of the video to record.
/// </summary>
public class RecordingSettingsController : MonoBehaviour
{
    public static RecordingSettingsController Instance;

    public static Dictionary<string, Vector2> videoResolutionList = new Dictionary<string, Vector2>
    {
        { "1920x1080", new Vector2(1920, 1080) },
        { "1280x720", new Vector2(1280, 720) },
        { "854x480", new Vector2(854, 480) },
        { "Square (custom size)", new Vector2(1080, 1080) }
    };

    public GameObject MenuPanel;
    public Dropdown FramerateDropdown;
    public VideoResolutionController ResolutionController;

    string _resolutionName = videoResolutionList.Keys.First();

    public float SeletedFaramerate
    {
        // The option text must be a plain number: "30" gives 30, while "30 fps" throws
        // FormatException.
        get { return float.Parse(FramerateDropdown.options[FramerateDropdown.value].text, CultureInfo.InvariantCulture); }
    }

    public Vector2 SelectedResolution
    {
        // A name reported by the resolution control that is not a key of the table throws
        // KeyNotFoundException.
        get { return videoResolutionList[_resolutionName]; }
    }

    public float TimeToRecord
    {
        get { return CameraController.Instance.TimeToRecord; }
    }

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }

    void Start()
    {
        ResolutionController.onResolutionChanged.AddListener(name => _resolutionName = name);
        ResolutionController.Init(_resolutionName);
    }

    public void ShowHideMenuPanel(bool show)
    {
        MenuPanel.SetActive(show);
    }
}

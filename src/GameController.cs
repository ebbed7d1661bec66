/*
 * A single scene controller ties together logo setup, animation preview, video recording, the
 * rotation sphere and the remembered project and media paths. Awake stores the first instance as
 * the shared Instance and then runs Initializing, which finds the tagged camera pivot and XML
 * loader, builds the 3D logo, creates the temporary frames folder and shows the placeholder logo.
 * A recording starts in GenerateAnimationToRecord: StartRecordAfterDelay shows the recording panel
 * and starts CaptureControl, and one frame-end later GenerateAnimation(true) starts camera
 * playback. StopRecordAfterDelay ends audio, capture and playback in that order, and VideoSaved
 * reports the result to the UI.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Only the first controller to run Awake is stored here; any later instance still runs
    /// Initializing, but Instance keeps returning the first.
    /// </summary>
    private static GameController msInstance = null;
    private static string LAST_MEDIA_PATH_KEY = "LastMediaPath";

    public Sprite NotSelectedSprite;
    public Texture2D _currentLogoTexture;
    public Image CurrentLogoUI;
    public List<GameObject> Animations;
    public List<TextAsset> XMLs;
    public GameObject RenderingVideoPopUp;
    public Animator UIAnimator;
    public AnimationsPanelController AnimController;
    public GameObject SphereRotator;
    public BackgroundColorController BackgroundColorSetting;
    public ZDimColor ZDimColor;
    public LogoColor LogoColor;
    public MainSettingsLayoutController MainSettingsLayout;
    public UiController UiController;
    public GameObject AnimationParametersPanel;
    public PushNotificationsController PushController;
    public Anim CurrentSelectedAnimation;
    public Transform ForAnimationsUse;
    [Header("Top application buttons")]
    public List<Button> TopAppButtonsList;
    public bool UsesMovieLogo = false;
    public AnimationSettingsController _animationSettings;
    public GameObject _cameraPivot;
    public XmlFileLoader _xmlFileLoader;
    public GameObject _currentSphereRotator;
    public Mesh _currentLogo3DimMesh;
    public ZDimCreator _zDimCreator;
    public bool _rotationSphereEnable = false;
    public bool _firstAnimStart = false;
    public string _currentAnimXmlName;
    public string _temporaryImagesFolder;

    /// <summary>
    /// Set through ChangeSavedProjectAnim and cleared by SetLoadedProjectPath; read back by
    /// SavedProjectAnimChanged.
    /// </summary>
    private bool savedProjectAnimChange = false;

    /// <summary>
    /// Appended to Application.persistentDataPath in Initializing to form the folder where captured
    /// frames are written.
    /// </summary>
    public const string TEMPORARY_FOLDER_NAME = "/temp/images";
    public const int StandartFramerate = 30;

    /// <summary>
    /// Write-only: it stores the value both in the static field and in PlayerPrefs, so
    /// GetLastMediaFolderPath can still find it after a restart.
    /// </summary>
    public static string LastMediaPath {
        set {
            lastMediaPath = value;
            PlayerPrefs.SetString(LAST_MEDIA_PATH_KEY, lastMediaPath);
        }
    }
    
    public static GameController Instance {
        get {
            return msInstance;
        }
    }

    public bool RenderTransparentVideo = false;
    private bool isPlay= false;

    public bool IsPlay {
        get {
            return isPlay;
        }

        set {
            isPlay = value;
        }
    }

    public bool _needLogoResizeToNativeSize = true;
    static string lastMediaPath;
    string openedProjectPath = string.Empty;
    /// <summary>
    /// When no path is set, the getter stores and returns the Documents folder, so after
    /// ClearOpenedProjectPath the next read yields Documents rather than an empty string.
    /// </summary>
    public string CurrentProjectPath {
        get {
            if (string.IsNullOrEmpty(openedProjectPath)) {
                openedProjectPath = FileOperations.GetPath(KnownFolder.Documents);
            }
            return openedProjectPath;
        }
        set
        {
            openedProjectPath = value;
        }
    }

    void Awake () {
        if (msInstance == null) {
            msInstance = this;
        }

        Initializing();
    }

	/// <summary>
	/// Preview entry point: re-enables the top bar buttons and plays without recording, which also
	/// switches the background holder on.
	/// </summary>
	public void GenerateAnimation () {
        SetTopBarButtons(true);
        GenerateAnimation(false);
    }

    public void SetTopBarButtons(bool enabled)
    {
        foreach (Button but in TopAppButtonsList)
        {
            but.interactable = enabled;
        }
    }

    /// <summary>
    /// Works depth-first, so every descendant is whitened before its parent; an object without a
    /// MeshRenderer makes the material access throw, and the empty catch lets the walk go on to the
    /// remaining objects.
    /// </summary>
    private void WarmupAnimationObjectsAlbedo(GameObject obj) 
    {
        for(int i =0; i<obj.transform.childCount; i++)
        {
            WarmupAnimationObjectsAlbedo(obj.transform.GetChild(i).gameObject);
        }

        try
        {
            obj.GetComponent<MeshRenderer>().material.color = Color.white;
        }
        catch
        { }

        Debug.Log("Warming up!");
    }

    /// <summary>
    /// Post-order: children are added before their parent, so for a root with child A that has
    /// child B the list gets B, A, root.
    /// </summary>
    void RecursiveAddObject(ref List<GameObject> toAdd, GameObject adding)
    {
        for(int i=0; i<adding.transform.childCount; i++)
        {
            RecursiveAddObject(ref toAdd, adding.transform.GetChild(i).gameObject);
        }

        toAdd.Add(adding);
    }
    
    /// <summary>
    /// StartCoroutine runs StartRecordAfterDelay up to its first wait at once, so the recording
    /// panel is shown before this coroutine waits for the end of the frame and starts playback.
    /// </summary>
    public IEnumerator GenerateAnimationToRecord(string filePath, bool transparentVideo) {
        StartCoroutine(StartRecordAfterDelay(0,filePath, transparentVideo));
        yield return new WaitForEndOfFrame();
        GenerateAnimation(true);
    }

    IEnumerator GenerateAnimAfterDelay(float delay, bool recording)
    {
        yield return new WaitForSeconds(delay);
        GenerateAnimation(recording);
    }

    /// <summary>
    /// Destroy Rotation Sphere from Scene 
    /// </summary>
    public void DestroyRotationSphere()
    {
        if (_currentSphereRotator != null)
        {
            Destroy(_currentSphereRotator);
            _currentSphereRotator = null;
        }
    }

    /// <summary>
    /// return is Rotation Sphere Alive
    /// </summary>
    public bool SphereRotatorIsAlive()
    {
        if (_currentSphereRotator != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    ///  Destroy Rotation Sphere from Settings
    /// </summary>
    public void DestroyRotationSphereFromSettings()
    {
        if (_currentSphereRotator != null)
        {
            Destroy(_currentSphereRotator);
        }
    }

    /// <summary>
    /// Rotation sphere rotation by vector
    /// </summary>
    /// <param name="rotation"></param>
    public void RotateRotationSphere(Vector3 rotation)
    {
        if (_currentSphereRotator != null)
        {
            _currentSphereRotator.transform.rotation = Quaternion.Euler(rotation);
        }
    }

    /// <summary>
    /// Linear search by asset name where the first match wins; with no match an error box is shown
    /// and null returned, so callers must handle null.
    /// </summary>
    TextAsset GetXml(string xmlName)
    {
        foreach(TextAsset t in XMLs)
        {
            if(t.name == xmlName)
            {
                return t;
            }
        }

        DialogBoxes.CallErrorBox("File loading error!", "Can't load file " + xmlName + ".");
        return null;
    }


    IEnumerator StopBackgroundVideoAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        CameraController.Instance.BackgroundHolder.StopTexture();
        CameraController.Instance.ForegroundVideoHolder.StopTexture();
    }

    /// <summary>
    /// The recording panel is hidden and the UI informed whether or not rendering succeeded; the
    /// popup and push notification appear only on success.
    /// </summary>
    public void VideoSaved(bool renderStatus)
    {
        RecordingPanelController.Instance.Show(false);
        UiController.VideoRendered();
        if (renderStatus)
        {
            ShowVideoRenderingPopUp();
        }
    }

    /// <summary>
    /// Updates the camera and the settings panel together so both show the same color.
    /// </summary>
    public void SetBackgroundColor(Color color)
    {
        CameraController.Instance.SetBackgroundColor(color);
        BackgroundColorSetting.SetBackgroundColor(color);
    }

    void ShowVideoRenderingPopUp()
    {
        RenderingVideoPopUp.GetComponent<PopUp>().ShowPopUpForSeconds(10);
        PushNotificationsController.Instance.AddNotification("Rendering notification", "Rendering of your video is finished.\n You can find it in your output folder.");
    }

    /// <summary>
    /// If no object carries the XmlFileLoader tag, GetComponent is called on null and throws, so
    /// the steps after it do not run.
    /// </summary>
    void Initializing() {
        _cameraPivot = GameObject.FindGameObjectWithTag("CameraPivot");
        _xmlFileLoader = GameObject.FindGameObjectWithTag("XmlFileLoader").GetComponent<XmlFileLoader>();
       
        _zDimCreator = GetComponent<ZDimCreator>();
        _zDimCreator.Create3Dim(_currentLogoTexture, 0.1f, true);

        // For example a persistent data path of "/data" gives "/data/temp/images".
        _temporaryImagesFolder = Application.persistentDataPath + TEMPORARY_FOLDER_NAME;

        // The folder must exist before StartRecordAfterDelay passes it to CaptureControl as the
        // frame output location.
        if (!Directory.Exists(_temporaryImagesFolder)) {
            Directory.CreateDirectory(_temporaryImagesFolder);
        }

        SetTopBarButtons(true);

        if(CurrentLogoUI != null)
        {
            CurrentLogoUI.sprite = NotSelectedSprite;
            // Sizes the logo image to the placeholder sprite's pixel rectangle.
            CurrentLogoUI.GetComponent<UILogoResizer>().Resize(NotSelectedSprite.rect.width, NotSelectedSprite.rect.height);
        }
        else
        {
            Debug.LogWarning("CurrentLogoUI is null!");
        }
    }

    /// <summary>
    /// Only preview forces the background holder active; when recording, its current active state
    /// is left unchanged.
    /// </summary>
    private void GenerateAnimation(bool recording) {
        DisableForAnimationsUseObjects();

        if (!recording)
        {
            CameraController.Instance.BackgroundHolder.gameObject.SetActive(true);
        }

        Debug.Log("InGenerateAnim!!!!!!!!");
        CameraController.Instance.Play(recording);
        RecordingPanelController.Instance.AnimationStartPlay();
    }

    /// <summary>
    /// Only direct children are deactivated; deeper objects keep their own active flag but are
    /// hidden through their parent. With zero children nothing happens.
    /// </summary>
    private void DisableForAnimationsUseObjects()
    {
        int childCount = ForAnimationsUse.childCount;

        if (childCount > 0)
        {
            for(int i=0; i<childCount; i++)
            {
                ForAnimationsUse.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Replaces any current clip and plays it once, since looping is turned off.
    /// </summary>
    private void LoadAndPlayAudio(AudioClip clip)
    {
        var audioSource = CameraController.Instance.AudioSource;

        audioSource.clip = clip;
        audioSource.loop = false;
        audioSource.Play();
    }

    public void ClearAnimAudio()
    {
        var audioSource = CameraController.Instance.AudioSource;
        audioSource.Stop();
        audioSource.clip = null;
    }

    void RotateToCameraAngle(float angle, AnimationMain animController)
    {
        // Sets the pivot's local yaw to angle degrees.
        _cameraPivot.transform.localRotation = Quaternion.Euler(new Vector3(_cameraPivot.transform.rotation.x, angle, _cameraPivot.transform.rotation.z));
    }

    /// <summary>
    /// The progress total is duration times framerate; a 10 second project at 30 fps gives 300
    /// frames. Transparent output selects Webm, any other output Mp4. If the recorder has no
    /// CaptureControl, the panel is shown and progress initialized but no capture begins.
    /// </summary>
    public IEnumerator StartRecordAfterDelay(float delay, string filePath, bool transparentVideo)
    {
        RecordingPanelController.Instance.Show(true);
        yield return new WaitForSeconds(delay);
        float selectedFramerate = RecordingSettingsController.Instance.SeletedFaramerate;
        Vector2 resolution = RecordingSettingsController.Instance.SelectedResolution;
        float renderTime = ProjectSettingsController.Instance.data.generalVideoSettings.duration;
        RecordingPanelController.Instance.InitializeRecord(0, renderTime * selectedFramerate, 0);
        CaptureControl captureControl = CameraController.Instance.Recorder.GetComponent<CaptureControl>();
        if (captureControl != null)
        {
            FFMPEG.VideoType videoType = transparentVideo ? FFMPEG.VideoType.Webm : FFMPEG.VideoType.Mp4;
            captureControl.StartRecord(renderTime, selectedFramerate, filePath, resolution, _temporaryImagesFolder, videoType);
        }
    }

    public void IncrementRecordingProgress()
    {
        RecordingPanelController.Instance.IncrementRecordProgress();
    }

    /// <summary>
    /// Returns the reciprocal, so 4 gives 0.25 and 1 gives 1 from either branch; 0 yields float
    /// infinity rather than an exception.
    /// </summary>
    float Mapper(float x)
    {
        if (x == 1)
            return 1;
        else
            return 1 / x;
    }

    public IEnumerator StopRecordAfterDelay(float delay)
    {
        // Audio is stopped first, then capture is ended with the project's audio file path, and
        // camera playback is stopped last.
        yield return new WaitForSeconds(delay);

        // Stop Audio
        CameraController.Instance.AudioSource.Stop();

        // Stop Recording
        CameraController.Instance.Recorder.GetComponent<CaptureControl>().StopRecord(_animationSettings.GetAudioFilePath());

        CameraController.Instance.Stop();
    }

    /// <summary>
    /// Set the path of the currently open project.
    /// </summary>
    /// <param name="path">Path to the project file.</param>
    public void SetLoadedProjectPath(string path)
    {
        // A freshly loaded project starts unchanged, so SavedProjectAnimChanged returns false
        // until ChangeSavedProjectAnim(true) is called.
        CurrentProjectPath = path;
        ChangeSavedProjectAnim(false);
    }

    /// <summary>
    /// Clears the path to the currently open project file.
    /// </summary>
    public void ClearOpenedProjectPath()
    {
        CurrentProjectPath = string.Empty;
    }

    public void ChangeSavedProjectAnim(bool val)
    {
        savedProjectAnimChange = val;
    }

    public bool SavedProjectAnimChanged()
    {
        return savedProjectAnimChange;
    }

    /// <summary>
    /// Gets the Int framerate value depending on the name.
    /// </summary>
    /// <param name="framerateName">String name.</param>
    /// <returns>Interger framerate value.</returns>
    int GetSelectedFramerate(string framerateName)
    {
        return StandartFramerate;
    }

    /// <summary>
    /// Gets the Vector2 resolution value depending on the name.
    /// </summary>
    /// <param name="resolutionName">String name.</param>
    /// <returns>Vector2 resolution value.</returns>
    Vector2 GetSelectedResolution(string resolutionName)
    {
        return new Vector2(Screen.width, Screen.height);
    }

    internal void EnableImportVideoAndPreviewControls(bool enable)
    {
        UiController.EnablePreviewControls(enable);
        CameraController.Instance.EnableImportVideoControls(enable);
    }

    /// <summary>
    /// Setting captureFramerate makes game time advance by exactly 1/framerate per rendered frame,
    /// so at 30 every frame covers one thirtieth of a second however long it takes to draw.
    /// </summary>
    public static void ChangeApplicationFramerate(int framerate)
    {
        Application.targetFrameRate = framerate;
        Time.captureFramerate = framerate;
    }

    public static void RestoreApplicationFramerate()
    {
        // A captureFramerate of 0 returns game time to real time, and the target frame rate goes
        // to 12.
        Application.targetFrameRate = 12;
        Time.captureFramerate = 0;
    }

    public static string GetLastMediaFolderPath(KnownFolder defaultKnownFolder)
    {
        // The in-memory value wins. After a restart the static field is empty, so the value stored
        // in PlayerPrefs is used, and the known folder itself is the last resort.
        var path = string.IsNullOrEmpty(lastMediaPath) ? PlayerPrefs.GetString(LAST_MEDIA_PATH_KEY, string.Empty) : lastMediaPath;
        if (string.IsNullOrEmpty(path))
        {
            return FileOperations.GetPath(defaultKnownFolder);
        }
        // Drops the file name and keeps the trailing separator. For example, "C:/Media/clip.mp4"
        // becomes "C:/Media/".
        var fileName = System.IO.Path.GetFileName(path);
        // LastIndexOf cuts at the final occurrence, so in "C:/clip.mp4/clip.mp4" only the trailing
        // name is removed, leaving "C:/clip.mp4/".
        var index = path.LastIndexOf(fileName);
        path = path.Remove(index);

        return path;
    }

}//class

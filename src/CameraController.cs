/*
 * Drives a scene whose background, foreground video and foreground image cameras all render into
 * one shared RenderTexture that is shown through RawImages. Play, Pause and Stop move the video
 * planes, audio, Time.timeScale and the two blur effects together, and the frame rate is switched
 * through GameController. A preview timer started by Play is checked in Update; once it runs out
 * it stops playback through the UI and, when looping, starts it again. LateUpdate feeds the
 * elapsed time to CameraFilterController so timeline filters switch on and off. Awake registers
 * the singleton before Start builds the first render texture and wires the blur panels.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CameraController : MonoBehaviour
{
    /// <summary>
    /// Size of the render texture that Start creates; a static field, not a constant, so it can be
    /// reassigned.
    /// </summary>
    public static Vector2 DEFAULT_RESOLUTION = new Vector2(1920, 1080);

    [SerializeField] private Camera recorder;
    [SerializeField] private Camera backgroundCamera;
    [SerializeField] private Camera  blendCamera;
    [SerializeField] private Camera foregroundVideoCamera;
    [SerializeField] private Camera foregroundImageCamera;
    [SerializeField] private MovieBackgroundHolder backgroundPlane;
    [SerializeField] private MovieBackgroundHolder foregroundVideoPlane;
    [SerializeField] private MovieBackgroundHolder foregroundImagePlane;
    private RenderTexture renderTexture;
    private RenderTexture prevRenderTexture;
    [SerializeField] private RawImage renderImage;
    [SerializeField] private RawImage secondRenderImage;
    [SerializeField] private AudioSource audioSource;

    [SerializeField] AnimatedBlur mainLayerBlur;
    [SerializeField] AnimatedBlur allLayerBlur;

    [SerializeField] AnimatedBlurPanelController blurMainLayerSettingsController;
    [SerializeField] AnimatedBlurPanelController blurAllLayerSettingsController;

    /// <summary>
    /// Only the first instance to run Awake is kept; later ones leave it unchanged.
    /// </summary>
    private static CameraController msInstance;

    private float timeToRecord = 1;
    private bool isRecording;
    /// <summary>
    /// Zero means the timer is reset; StartTimer reloads the preview duration only in that state.
    /// </summary>
    private float startPlayTime;
    /// <summary>
    /// Preview length in seconds, compared against scaled elapsed time in Update.
    /// </summary>
    private float timeToPlay;

    private bool isPlay;
    private bool isLoopPreview=true;

    private bool isPlayPreviewAfterVideoEnd;


    public static CameraController Instance
    {
        get { return msInstance; }
    }

    public Camera Recorder
    {
        get { return recorder; }
    }

    public Camera BackgroundCamera
    {
        get { return backgroundCamera; }
    }

    public Camera ForegroundVideoCamera
    {
        get { return foregroundVideoCamera; }
    }

    public Camera ForegroundImageCamera
    {
        get { return foregroundImageCamera; }
    }


    public MovieBackgroundHolder BackgroundHolder
    {
        get { return backgroundPlane; }
    }

    public MovieBackgroundHolder ForegroundImageHolder
    {
        get { return foregroundImagePlane; }
    }

    public MovieBackgroundHolder ForegroundVideoHolder
    {
        get { return foregroundVideoPlane; }
    }

    public Camera BlendCamera
    {
        get { return blendCamera; }
    }

    public AudioSource AudioSource
    {
        get { return audioSource; }
    }

    public bool LoopPreview { get {return isLoopPreview; } set { isLoopPreview = value; } }
    public AnimatedBlur MainLayerBlur { get { return mainLayerBlur; } }
    public AnimatedBlur AllLayerBlur { get { return allLayerBlur; } }

    /// <summary>
    /// The setter keeps the old texture so RevertTextureToRender can swap back, then points the
    /// three scene cameras, the recorder and the RawImages at the new one and makes it active. The
    /// value must not be null, because its width and height are read at the end.
    /// </summary>
    public RenderTexture TextureToRender
    {
        get { return renderTexture; }
        set {
            prevRenderTexture = renderTexture;
            renderTexture = value;

            backgroundCamera.targetTexture = renderTexture;
            foregroundVideoCamera.targetTexture = renderTexture;
            foregroundImageCamera.targetTexture = renderTexture;
            recorder.targetTexture = renderTexture;
            renderImage.texture = renderTexture;
            if(secondRenderImage!=null)
            {
                secondRenderImage.texture = renderTexture;
            }
            RenderTexture.active = renderTexture;
            // The foreground video camera must carry a FrontVideoMasking component, or this line
            // throws.
            ForegroundVideoCamera.GetComponent<FrontVideoMasking>().SetRenderTexture(renderTexture.width, renderTexture.height);
        }
    }

    public float TimeToRecord { get { return timeToRecord; } set { timeToRecord = value; } }

    void Awake()
    {
        if (msInstance == null)
        {
            msInstance = this;
        }
    }

    void Start()
    {
        // 1920x1080 with a 24-bit depth buffer.
        TextureToRender = new RenderTexture((int)CameraController.DEFAULT_RESOLUTION.x, (int)CameraController.DEFAULT_RESOLUTION.y, 24, RenderTextureFormat.Default);

        InitBlurSettingsController(blurMainLayerSettingsController, mainLayerBlur);
        InitBlurSettingsController(blurAllLayerSettingsController, allLayerBlur);
    }

    /// <summary>
    /// Each text edit in the panel is written straight into the effect's data; a missing panel is
    /// only logged.
    /// </summary>
    private void InitBlurSettingsController(AnimatedBlurPanelController controller, AnimatedBlur effect)
    {
        if (controller != null)
        {
            // float.Parse throws on empty or non-numeric text and reads a decimal point whatever
            // the culture.
            controller.SetBlurBeginTimeChangingAction(amount => { effect.data.blurBeginTime = float.Parse(amount, CultureInfo.InvariantCulture); });
            controller.SetBlurTimeChangingAction(amount => { effect.data.blurTime = float.Parse(amount, CultureInfo.InvariantCulture); });
            controller.SetBlurDurationChangingAction(amount => { effect.data.blurDuration = float.Parse(amount, CultureInfo.InvariantCulture); });
            controller.SetClearTimeChangingAction(amount => { effect.data.unblurTime = float.Parse(amount, CultureInfo.InvariantCulture); });

            // An empty, negative or non-numeric count gives 0 cycles.
            controller.SetCountChangingAction(amount => { uint count; uint.TryParse(amount, out count); effect.data.count = count; });

        }
        else
        {
            Debug.LogError("AnimatedBlurPanelController not ussigned for "+gameObject.name);
        }
    }

    /// <summary>
    /// Frame rate goes to 26 during playback. The timer starts only if not already playing, so Play
    /// after Pause keeps the original start time.
    /// </summary>
    public void Play(bool recording = false)
    {
        GameController.ChangeApplicationFramerate(26);
        if (!isPlay)
        {
                StartTimer(recording);
        }
        BackgroundHolder.PlayTexture(recording);
        ForegroundVideoHolder.PlayTexture(recording);

        // Audio is not played while recording.
        if (AudioSource != null && !recording)
        {
            AudioSource.Play();
        }

        // Undoes Pause's timeScale of 0. Time.time is scaled time, so it does not advance during a
        // pause and the preview timer excludes paused time.
        Time.timeScale = 1;

        MainLayerBlur.enabled = true;
        AllLayerBlur.enabled = true;
    }

    /// <summary>
    /// isPlay stays true here, so the timer is paused rather than reset.
    /// </summary>
    public void Pause()
    {
        GameController.RestoreApplicationFramerate();
        BackgroundHolder.PauseTexture();
        ForegroundVideoHolder.PauseTexture();
        if (AudioSource != null)
        {
            AudioSource.Pause();
        }

        Time.timeScale = 0;
    }

    public void Stop()
    {
        GameController.RestoreApplicationFramerate();
        BackgroundHolder.StopTexture();
        ForegroundVideoHolder.StopTexture();

        if (AudioSource != null)
        {
            AudioSource.Stop();
        }

        Time.timeScale = 1;

        // With a time of -1, any filter whose timeline range starts above -1 is switched off.
        CameraFilterController.sharedInstance.CheckFilterVisibility(-1);

        MainLayerBlur.enabled = false;
        AllLayerBlur.enabled = false;

        ResetTimer();
    }

    public void SetBackgroundColor(Color color)
    {
        BackgroundHolder.GetComponent<Renderer>().sharedMaterial.color = color;
        BackgroundCamera.backgroundColor = color;
        CameraFilterController.sharedInstance.SetBlendCameraColor(color);
    }

    /// <summary>
    /// Duration comes from the project's general video settings on a fresh start; startPlayTime is
    /// then set to now.
    /// </summary>
    private void StartTimer(bool isRecord)
    {
        isPlay = true;
        isRecording = isRecord;

        if (startPlayTime == 0)
        {
            timeToPlay = ProjectSettingsController.Instance.data.generalVideoSettings.duration;
        }
        startPlayTime = Time.time;
    }

    private void ResetTimer()
    {
        startPlayTime = 0;
        timeToPlay = 0;
        isRecording = false;
        isPlay = false;
    }

    /// <summary>
    /// Only non-recording playback is ended here. Example: timeToPlay 10 and a start at Time.time 5
    /// means the stop fires once Time.time reaches 15.
    /// </summary>
    private void Update()
    {
        if (isPlay && !isRecording)
        {
            float timeElapsed = Time.time - startPlayTime;
            if (timeElapsed >= timeToPlay)
            {
                GameController.Instance.UiController.StopBtnClick();

                if (LoopPreview)
                {
                    GameController.Instance.UiController.PlayBtnClick();
                }
            }
        }
    }

    /// <summary>
    /// Runs after every Update, so filters see this frame's elapsed time.
    /// </summary>
    void LateUpdate()
    {
        if (isPlay && !isRecording)
        {
            float timeElapsed = Time.time - startPlayTime;

            CameraFilterController.sharedInstance.CheckFilterVisibility(timeElapsed);
        }
    }

    internal void EnableImportVideoControls(bool v)
    {
        backgroundPlane.EnableSettingsControls(v);
        foregroundVideoPlane.EnableSettingsControls(v);
        foregroundImagePlane.EnableSettingsControls(v);
    }

    internal void RevertTextureToRender()
    {
        TextureToRender = prevRenderTexture;
    }

    /// <summary>
    /// Zero falls back to the recording length, so 0 yields
    /// RecordingSettingsController.Instance.TimeToRecord and 12 yields 12.
    /// </summary>
    internal void UpdateTimeToPlay(float value)
    {
        timeToPlay = (value == 0) ? RecordingSettingsController.Instance.TimeToRecord : value;
    }
}

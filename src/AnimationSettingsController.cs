/*
 * Runs the animation settings panel. It reads framerate and resolution from dropdowns, builds the
 * output video path in a desktop folder, and applies role-specific video settings picked by
 * license level. Choosing audio either copies an .ogg file or converts another file into a fixed
 * audio.ogg under persistent data. It then records the original path in AudioSettingsController's
 * text field and loads the clip by coroutine into CameraController's audio source. Start must run
 * before the methods that use the GameController, because that reference is resolved there by tag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Diagnostics;
using uCPf;
using FFMPEG;

public class AnimationSettingsController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Always overwritten in Initialization by looking up the object tagged "GameController".
    /// RotateRotationSphere and ClearAudioFile throw if they are called before Start has run.
    /// </summary>
    public GameController _gameController;

    #region Background settings
    #endregion
    #region Video settings
    public Dropdown VideoFramerate;
    public Dropdown VideoResolution;

    public InputField VideoNameField;
    public Text VideoSizeText;

    #region Real-time Animation settings
    #endregion

    public Renderer BackgroundPanel;

    private string audioPath;
    #endregion

    #region Проигрывание звука
    /// <summary>
    /// Stores the path of the user's original audio file in AudioSettingsController's text field,
    /// and an empty string means no audio. It throws if AudioSettingsController.Instance has not
    /// been set in its Awake.
    /// </summary>
    public string AudioPath
    {
        get
        {
            return AudioSettingsController.Instance.LoadedAudioFile;
        }
        set
        {
            AudioSettingsController.Instance.LoadedAudioFile = value;
        }
    }
    #endregion

    /// <summary>
    /// Fetched from this same GameObject in Initialization. SetRoleVideoSetting fetches it again if
    /// it is still null.
    /// </summary>
    SettingsActivatorController _settingsActivation;
    #endregion

    #region Параметры
    /// <summary>
    /// Bytes in one mebibyte, 1024 × 1024.
    /// </summary>
    private const int ByteToMB = 1048576;
    #endregion

    // Use this for initialization
    void Start()
    {
        Initialization();
    }

    private void Initialization()
    {
        //Links associated with the Animation parent object
        _settingsActivation = GetComponent<SettingsActivatorController>();

        //Link to game controller
        _gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    #region Set/Load Settings
    /// <summary>
    /// Получение параметров ренденринга
    /// </summary>
    /// <returns></returns>
    public AnimationSettings GetAnimationSettings()
    {
        // Uses the text of the selected option, so each dropdown must have an option at its
        // current index or the indexer throws.
        return new AnimationSettings()
        {
            FramerateName = VideoFramerate.options[VideoFramerate.value].text,
            ResolutionName = VideoResolution.options[VideoResolution.value].text
        };
    }

    /// <summary>
    /// Получить имя рендерного видео
    /// </summary>
    /// <returns></returns>
    public string GetVideoFileName()
    {
        // Only an exactly empty field falls back to "SampleMovie", so a name made only of spaces
        // is returned as it is.
        string result = VideoNameField.text.Equals(String.Empty) ? "SampleMovie" : VideoNameField.text;
        return result;
    }

    /// <summary>
    /// Получить полное имя рендерного видео
    /// </summary>
    /// <returns></returns>
    public string GetVideoFileFullName()
    {
        string result = VideoNameField.text.Equals(String.Empty) ? "SampleMovie" : VideoNameField.text;

        // No extension is added, and GetFullPath creates the output folder as a side effect. For
        // example, "Intro" on Windows becomes Desktop\3dlogo-creator\Intro.
        return GetFullPath(result);
    }

    /// <summary>
    /// Проверка существования файла по пути
    /// </summary>
    /// <param name="filePath"></param>
    /// <returns></returns>
    public bool FileExist(string filePath)
    {
        // File.Exists returns false rather than throwing for null, empty or inaccessible paths.
        if (File.Exists(filePath))
            return true;
        return false;
    }

    #region Added for LicenseManager
    /*Установка слайдеров согласно настройкам 3Dlogo 2.4*/
    void SetSlidersInfo(AnimationInformation xmlInfo, AnimSettingsInfo prevInfo, bool saveCurrentSettings)
    {
        saveCurrentSettings = false;
    }
    
    /*Установка настроек 3Dlogo 2.4*/
    void SetLogoSettings(AnimationInformation xmlInfo, AnimSettingsInfo prevInfo, bool saveCurrentSettings)
    {
        saveCurrentSettings = false;
    }
    #endregion
    #endregion

    #region Get/Set Methodss
    public AnimSettingsInfo GetCurrentAnimSettings()
    {
        AnimSettingsInfo info = new AnimSettingsInfo();
        info.CameraPosition = Camera.main.transform.localPosition;
        info.CameraRotation = Camera.main.transform.localRotation.eulerAngles;
        // Reads sharedMaterial rather than material, so no per-renderer material copy is created.
        info.CameraColor = BackgroundPanel.sharedMaterial.color;

        return info;
    }

    public SliderInfo GetSliderInfo(Slider slider)
    {
        // Snapshots the slider's current range and value.
        return new SliderInfo(slider.minValue, slider.maxValue, slider.value);
    }

    /// <summary>
    /// Takes the range from the saved data and keeps the previous value clamped into it. For
    /// example, saved range 0..10 with previous value 15 gives 10, and previous value −2 gives 0.
    /// </summary>
    void SetSavedSliderInfo(Slider slider, SliderInfo xmlInfo, SliderInfo prevInfo)
    {
        slider.minValue = xmlInfo.Min;
        slider.maxValue = xmlInfo.Max;

        if (prevInfo.Val < slider.minValue)
            slider.value = slider.minValue;
        else if (prevInfo.Val > slider.maxValue)
            slider.value = slider.maxValue;
        else
            slider.value = prevInfo.Val;
    }

    /// <summary>
    /// Returns null when no role matches. The loop does not break, so if several entries share the
    /// name, the last one wins.
    /// </summary>
    UserRoleSettings GetCurrentUserRoleSettings(AnimationInformation animInfo)
    {
        UserRoleSettings settings = null;

        // License level 1 maps to "Pro" and every other value to "Standart". The name must match
        // the Name in the data exactly, spelling included.
        string roleName = LicenseInfo.GetLicense() == 1 ? "Pro" : "Standart";

        foreach (UserRoleSettings info in animInfo.Users)
        {
            if (info.Name.Equals(roleName))
                settings = info;
        }
        return settings;
    }

    void SetRoleVideoSetting(AnimationInformation settings)
    {

        #region Обновление индивидуальных настроек видео согласно выбранной роли
        UserRoleSettings roleSettings = null;

        string roleName = LicenseInfo.GetLicense() == 1 ? "Pro" : "Standart";

        foreach (UserRoleSettings info in settings.Users)
        {
            if (info.Name.Equals(roleName))
                roleSettings = info;
        }

        // With no matching role, an error box is shown and the current settings stay unchanged.
        if (roleSettings == null)
        {
            DialogBoxes.CallErrorBox("Failed to find user role settings", "Can't load user role settings.");
            return;
        }

        // Fetched again here in case this method runs before Start has called Initialization.
        if (_settingsActivation == null)
            _settingsActivation = GetComponent<SettingsActivatorController>();

        _settingsActivation.SetSettings(roleSettings);
        #endregion
    }

    public string GetFullPath(string fileName)
    {
        string fullPath = "";
        // Windows players and the editor join paths with backslashes and every other platform uses
        // forward slashes. Either way, the folder on the desktop is created if it is missing.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "\\3dlogo-creator";
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
            fullPath = path + "\\" + fileName;
        }
        else
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory) + "/3dlogo-creator";
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);

            fullPath = path + "/" + fileName;
        }
        return fullPath;
    }
    #endregion

    #region Вращение сферы на 360 градусов
    public void RotateRotationSphere(Vector3 rotation)
    {
        // Delegates to the GameController resolved in Initialization.
        _gameController.RotateRotationSphere(rotation);
    }
    #endregion

    #region Проигрывание выбранного звука
    /// <summary>
    /// Добавление аудио из стандартной папки
    /// </summary>
    public void SelectAudioFile()
    {
        // Every selection writes to this same file, so only one converted track exists at a time.
        const string OutputOggFile = "audio.ogg"; 

        string originPath = FileOperations.Open("Select Audio File", GameController.GetLastMediaFolderPath(KnownFolder.Music), FileType.Audio);
        string outputOggPath = Application.persistentDataPath + "/" + OutputOggFile;

        // A null or empty path from the open dialog makes the method do nothing.
        if (!String.IsNullOrEmpty(originPath))
        {
            // Work is skipped only when audio.ogg already exists and the same original file is
            // already recorded. Picking the same file again therefore does nothing.
            if (!FileExist(outputOggPath) || !AudioPath.Equals(originPath))
            {
                GameController.LastMediaPath = originPath;

                // The old output is deleted first, because File.Copy without overwrite throws when
                // the destination exists.
                if (File.Exists(outputOggPath))
                    File.Delete(outputOggPath);

                // The comparison is case-sensitive, so a ".OGG" file goes through the converter
                // instead of being copied.
                if (Path.GetExtension(originPath).Equals(".ogg"))
                {
                    File.Copy(originPath, outputOggPath);
                    // The copy path reuses the converter's success handler, so both routes end
                    // with the same recording and loading step.
                    Mp3ConvertedToOgg(originPath);
                }
                else
                {
                    ConvertMp3ToOgg(originPath, outputOggPath);
                }
            }
        }
    }

    void ConvertMp3ToOgg(string mp3Path, string oggPath)
    {
        // On success the converter calls Mp3ConvertedToOgg with a string that is stored as
        // AudioPath. On failure it calls Mp3ConvertionErrorToOgg with a message.
        AudioConverter.Instance.ConvertMp3ToOgg(mp3Path, oggPath, Mp3ConvertedToOgg, Mp3ConvertionErrorToOgg);
    }

    void Mp3ConvertedToOgg(string originPath)
    {
        // AudioPath must be set before GetAudioFilePath is called, because that method returns an
        // empty path while LoadedAudioFile is empty.
        AudioPath = originPath;
        StartCoroutine(LoadAudio(GetAudioFilePath(), clip => {
            CameraController.Instance.AudioSource.clip = clip;
        }));
    }

    void Mp3ConvertionErrorToOgg(string message)
    {
        DialogBoxes.CallErrorBox("Audio convert error!", message);
    }

    /// <summary>
    /// Очистка выбранного аудио
    /// </summary>
    public void ClearAudioFile()
    {
        // Only the recorded path is cleared. audio.ogg stays on disk, but GetAudioFilePath now
        // returns empty.
        AudioPath = String.Empty;
        //Если удалили аудио или произошла ошибка - тушим звук

        _gameController.ClearAnimAudio();
    }

    public string GetAudioFilePath()
    {
        string path = String.Empty;
        // Returns the fixed converted-file path whenever any original path is recorded, without
        // checking that audio.ogg exists.
        if (!String.IsNullOrEmpty(AudioSettingsController.Instance.LoadedAudioFile))
        {
            path = Application.persistentDataPath + "/audio.ogg";
        }
        return path;
    }

    public IEnumerator LoadAudio(string audioPath, UnityAction<AudioClip> loadAction)
    {
        string path = WWW.UnEscapeURL("file://" + audioPath);
        using (WWW www = new WWW(path))
        {
            yield return www;

            // On error the callback is not invoked, so the audio source keeps its previous clip.
            if (!String.IsNullOrEmpty(www.error))
            {
                DialogBoxes.CallErrorBox("Audio loading error!", www.error);
            }
            else
            {
                loadAction(www.audioClip);
            }
        }
    }
    #endregion

    #region Вспомогательные методы

    /// <summary>
    /// Truncates the formatted text instead of rounding. For example, 3.14159 with 4 symbols gives
    /// "3.14". The format follows the current culture.
    /// </summary>
    static string GetFloatToString(float val, int symbolCount)
    {
        string result = val.ToString();
        if (result.Length > symbolCount)
            result = result.Substring(0, symbolCount);
        return result;
    }

    public static float ParseFloat(string str)
    {
        float result = 0.0f; 
        try
        {
            // Parses through double using the current culture. Any failure, including null or text
            // such as "abc", is logged and gives 0.
            result = (float)double.Parse(str);

        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }

        return result;
    }

    public static int ParseInt(string str)
    {
        int result = 0;
        try
        {
            // Text that is not a whole number, such as "3.5", is logged and gives 0.
            result = Int32.Parse(str);
        }
        catch (Exception ex)
        {
            UnityEngine.Debug.LogException(ex);
        }

        return result;
    }

    static void StopAllInputFieldListener(InputField.OnChangeEvent listener)
    {
        // Only listeners assigned persistently in the inspector are switched off or on. Listeners
        // added in code with AddListener keep firing.
        for (int i = 0; i < listener.GetPersistentEventCount(); i++)
            listener.SetPersistentListenerState(i, UnityEventCallState.Off);
    }

    static void StartAllInputFieldListener(InputField.OnChangeEvent listener)
    {
        for (int i = 0; i < listener.GetPersistentEventCount(); i++)
            listener.SetPersistentListenerState(i, UnityEventCallState.EditorAndRuntime);
    }
    #endregion

    /// <summary>
    /// Minimum and maximum are set before the value, so Unity's slider clamps the value against the
    /// new range.
    /// </summary>
    public static void SetSliderInitVal(Slider slider, SliderInfo info)
    {
        slider.minValue = info.Min;
        slider.maxValue = info.Max;
        slider.value = info.Val;
    }
}

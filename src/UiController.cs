/*
 * Handles the preview buttons: it starts, stops and pauses the camera, switches camera filters on
 * or off, and relays each action through events that other components subscribe to. Play and stop
 * also set GameController.IsPlay, which EnablePreviewControls reads to stop playback before
 * controls are disabled. It also opens the folder of the last rendered video in the system file
 * browser.
 */
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using Debug = UnityEngine.Debug;

public class UiController : MonoBehaviour
{
    [System.Serializable]
    public class OnButtonClickEvent : UnityEvent
    {
    }

    [System.Serializable]
    public class OnEnablePreviewControllsEvent : UnityEvent<bool>
    {
    }

    /// <summary>
    /// A public static flag with no reader in this file.
    /// </summary>
    public static bool TransparentVideo = false;

    public UIAnimationsLayoutScaler AnimationLayoutScaler;

    internal OnButtonClickEvent onPlayBntClick = new OnButtonClickEvent();
    internal OnButtonClickEvent onPauseBntClick = new OnButtonClickEvent();
    internal OnButtonClickEvent onContinueBntClick = new OnButtonClickEvent();
    internal OnButtonClickEvent onStopBntClick = new OnButtonClickEvent();
    internal OnEnablePreviewControllsEvent onEnablePreviewControlls = new OnEnablePreviewControllsEvent();

    private void Start()
    {
        Initialization();
    }

    private void Initialization()
    {
    }

    public void PlayBtnClick()
    {
        CameraController.Instance.Play(false);
        CameraFilterController.sharedInstance.EnableImplementedFilters(true);

        // The null checks guard the relays, since these fields are assigned at construction and
        // can still be set to null by other code.
        if (onPlayBntClick != null) onPlayBntClick.Invoke();

        GameController.Instance.IsPlay = true;
    }

    public void StopBtnClick()
    {
        CameraController.Instance.Stop();
        CameraFilterController.sharedInstance.EnableImplementedFilters(false);

        if (onStopBntClick != null) onStopBntClick.Invoke();

        GameController.Instance.IsPlay = false;
    }

    public void PauseBtnClick()
    {
        CameraController.Instance.Pause();

        if (onPauseBntClick != null) onPauseBntClick.Invoke();
    }

    public void ContinueBtnClick()
    {
        // Filters are turned off and then back on by PlayBtnClick, and listeners receive
        // onPlayBntClick, not onContinueBntClick.
        CameraFilterController.sharedInstance.EnableImplementedFilters(false);
        PlayBtnClick();
    }

    public void RecordBtnClick()
    {
        RecordingSettingsController.Instance.ShowHideMenuPanel(true);
    }

    public void CancelRecord()
    {
        RecordingSettingsController.Instance.ShowHideMenuPanel(false);
    }

    public void VideoRendered()
    {
        CameraController.Instance.BackgroundHolder.gameObject.SetActive(true);
    }

    public void OpenVideosFolder()
    {
        string path = Path.GetDirectoryName(VideoExportController.LastRenderPath.Replace("file://", string.Empty));
        OpenFolder(path);
    }

    private void OpenFolder(string path)
    {
        if (Directory.Exists(path))
        {
            // Windows opens the folder in Explorer; every other platform goes through the "open"
            // command.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                try
                {
                    Process.Start("explorer.exe", path);
                }
                catch (System.ComponentModel.Win32Exception e)
                {
					// Launch failures are only logged.
					Debug.Log(e.Message);
				}
			}
            else
            {
                // add quotes to allow spaces in the path
                path = "\"" + path + "\"";
                try
                {
                    Process.Start("open", path);
                }
                catch (System.ComponentModel.Win32Exception e)
                {
					Debug.Log(e.Message);
				}
			}
        }
        else
        {
			Debug.Log("Directory not found: " + path);
		}
	}

    public void ResizeAnimationLayoutGrid()
    {
        // Sizes the grid from the number of children currently under the scaler.
        AnimationLayoutScaler.ResizeAnimationsLayoutGrid(AnimationLayoutScaler.transform.childCount);
    }

    internal void EnablePreviewControls(bool enable)
    {
        // Disabling controls during playback stops it first, so playback never runs with its
        // controls locked.
        if (GameController.Instance.IsPlay && !enable)
        {
            StopBtnClick();
        }

        if (onEnablePreviewControlls != null) onEnablePreviewControlls.Invoke(enable);
    }
}

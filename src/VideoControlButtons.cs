/*
 * Keeps the preview buttons in step with the UiController's play, pause, continue and stop events,
 * and locks them while conversion runs. Each handler shows or hides a button's parent object, not
 * the button itself. If no UiController is found at Start, nothing subscribes and the buttons keep
 * their scene state.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoControlButtons : MonoBehaviour
{

    [SerializeField]
    private Button PlayBnt;

    [SerializeField]
    private Button PauseBnt;

    [SerializeField]
    private Button ContinueBnt;

    [SerializeField]
    private Button StopBnt;

    [SerializeField]
    private Button RenderBnt;

    [SerializeField]
    private Button SnapshotBnt;

    [SerializeField]
    private GameObject ConvertingIndicator;

	private void Start()
	{
        var uiController = FindObjectOfType<UiController>();
        if (uiController != null)
        {
            uiController.onPlayBntClick.AddListener(OnPlay);
            uiController.onPauseBntClick.AddListener(OnPause);
            uiController.onStopBntClick.AddListener(OnStop);
            uiController.onContinueBntClick.AddListener(OnContinue);
            uiController.onEnablePreviewControlls.AddListener(EnablePreviewControls);
        }

	}

	/// <summary>
	/// Playing hides play, render and continue and shows pause and stop.
	/// </summary>
	private void OnPlay()
	{
        PlayBnt.transform.parent.gameObject.SetActive(false);
        RenderBnt.transform.parent.gameObject.SetActive(false);
        ContinueBnt.transform.parent.gameObject.SetActive(false);

        PauseBnt.transform.parent.gameObject.SetActive(true);
        StopBnt.transform.parent.gameObject.SetActive(true);
    }

    /// <summary>
    /// Stopping brings back play and render and hides continue, pause and stop.
    /// </summary>
    private void OnStop()
    {
        PlayBnt.transform.parent.gameObject.SetActive(true);
        RenderBnt.transform.parent.gameObject.SetActive(true);
        ContinueBnt.transform.parent.gameObject.SetActive(false);

        PauseBnt.transform.parent.gameObject.SetActive(false);
        StopBnt.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Pause and continue only swap these two buttons and leave stop visible.
    /// </summary>
    private void OnPause()
    {
        PauseBnt.transform.parent.gameObject.SetActive(false);
        ContinueBnt.transform.parent.gameObject.SetActive(true);
    }

    private void OnContinue()
    {
        PauseBnt.transform.parent.gameObject.SetActive(true);
        ContinueBnt.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// The converting indicator is shown exactly while the buttons are not interactable.
    /// </summary>
    internal void EnablePreviewControls(bool enable)
    {
        PlayBnt.interactable = enable;
        RenderBnt.interactable = enable;
        ContinueBnt.interactable = enable;
        PauseBnt.interactable = enable;
        StopBnt.interactable = enable;
        ConvertingIndicator.SetActive(!enable);
    }
}

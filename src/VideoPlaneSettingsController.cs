/*
 * Wraps the buttons and sliders that adjust a video plane. It lets other code attach handlers and
 * set slider values without knowing which controls are assigned. Every member checks its control
 * for null first, so a missing control is skipped, not an error.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class VideoPlaneSettingsController : MonoBehaviour
{
    [Header("Buttons")]
    public Button videoButton;
    public Button imageButton;
    public Button clearButton;

    [Header("Sliders")]
    public Slider planeOffsetX;
    public Slider planeOffsetY;
    public Slider planeScaleX;
    public Slider planeScaleY;

    /// <summary>
    /// Each Set...Action call adds a listener and never removes one, so calling it twice makes the
    /// handler run twice per event.
    /// </summary>
    public void SetRestoreButtonAction(UnityAction action)
    {
        if (clearButton != null)
        {
            clearButton.onClick.AddListener(action);
        }
    }

    public void SetImageButtonAction(UnityAction action)
    {
        if (imageButton != null)
        {
            imageButton.onClick.AddListener(action);
        }
    }

    public void SetVideoButtonAction(UnityAction action)
    {
        if(videoButton!=null)
        {
            videoButton.onClick.AddListener(action);
        }
    }
    
    /// <summary>
    /// The slider passes its new float value to the listener on each change.
    /// </summary>
    public void SetOffsetXChangingAction(UnityAction<float> action)
    {
        if (planeOffsetX != null)
        {
            planeOffsetX.onValueChanged.AddListener(action);
        }
    }

    public void SetOffsetYChangingAction(UnityAction<float> action)
    {
        if (planeOffsetY != null)
        {
            planeOffsetY.onValueChanged.AddListener(action);
        }
    }

    public void SetScaleXChangingAction(UnityAction<float> action)
    {
        if (planeScaleX != null)
        {
            planeScaleX.onValueChanged.AddListener(action);
        }
    }

    public void SetScaleYChangingAction(UnityAction<float> action)
    {
        if (planeScaleY != null)
        {
            planeScaleY.onValueChanged.AddListener(action);
        }
    }


    public void SetValues(float scaleX, float scaleY, float offsetX, float offsetY)
    {
        // Offsets are set before scale. Assigning a slider value fires its onValueChanged
        // listeners when the value changes, so attached handlers run in that order.
        SetOffset(offsetX, offsetY);
        SetScale(scaleX, scaleY);
    }

    public void SetOffset(float offsetX, float offsetY)
    {
        if (planeOffsetX != null)
        {
            planeOffsetX.value = offsetX;
        }
        if (planeOffsetY != null)
        {
            planeOffsetY.value = offsetY;
        }
    }

    public void SetScale(float scaleX, float scaleY)
    {
        if (planeScaleX != null)
        {
            planeScaleX.value = scaleX;
        }
        if (planeScaleY != null)
        {
            planeScaleY.value = scaleY;
        }
    }

    /// <summary>
    /// Only the three buttons are switched; the sliders stay interactable.
    /// </summary>
    internal void EnableControls(bool v)
    {
        if (videoButton != null)
        {
            videoButton.interactable = v;
        }
        if (imageButton != null)
        {
            imageButton.interactable = v;
        }
        if (clearButton != null)
        {
            clearButton.interactable = v;
        }
        
    }
}

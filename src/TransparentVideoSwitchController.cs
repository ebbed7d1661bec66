/*
 * Holds an on/off setting for rendering video with a transparent background, driving a switch
 * Animator and notifying listeners through onValueChangedListener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TransparentVideoSwitchController : MonoBehaviour
{
    bool _switchEnable = false;
    public bool SwitchEnable
    {
        get
        {
            return _switchEnable;
        }
    }

    Animator _anim;

    void Start()
    {
        _anim = GetComponent<Animator>();
    }

    public void SwitchClick()
    {
        UpdateTransparentVideo(!SwitchEnable);
    }

    public void UpdateTransparentVideo(bool enable)
    {
        // Acts only on a real change, so setting the current value again plays no animation, shows
        // no info box and raises no event; enabling also shows an info box saying the background
        // is skipped.
        if (_switchEnable != enable)
        {
            ChangeStatus(enable);
            _switchEnable = enable;

            if (_switchEnable)
                DialogBoxes.CallInfoBox("Transparent Video Info", "If you select this setting video will be rendered with transparent background, so background image, video or color will be skipped.");

            if (onValueChangedListener != null)
                onValueChangedListener.Invoke(_switchEnable);
        }
    }

    void ChangeStatus(bool status)
    {
        if (status)
            _anim.SetTrigger("Activate");
        else
            _anim.SetTrigger("Deactivate");
    }

    [System.Serializable]
    public class OnValueChanged : UnityEvent<bool> { }
    public OnValueChanged onValueChangedListener;
}

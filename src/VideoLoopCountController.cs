using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the loop-count slider for a parent ForegroundVideoPlaySettings. Its label states that 0
/// means infinite. initData binds to the parent and sets the range to 0..999. onChangeValue clamps
/// the value and forwards it to OnLoopCountChanged, and select and deselect record the value in
/// mPrevVal and clamp it.
/// </summary>
public class VideoLoopCountController : MonoBehaviour {

    public SliderWithInput slider;
    protected object mPrevVal = null;
    protected ForegroundVideoPlaySettings parent;

    internal void initData(float loopCount)
    {
        // The parent must be set here before onChangeValue runs, or that call throws.
        parent = transform.parent.GetComponent<ForegroundVideoPlaySettings>();
        slider.init("Number of loops. 0 - infiinty", 0.0f, 999.0f, loopCount, true);
        InitializeUndoRedoListeners();
    }

    public void onChangeValue(float value)
    {
        // The value is clamped before it is forwarded, so the parent only ever gets counts from 0
        // to 999.
        slider.slider.value = Mathf.Clamp(slider.slider.value, 0.0f, slider.slider.maxValue);
        parent.OnLoopCountChanged(slider.slider.value);
    }

    public void StartChange()
    {
        mPrevVal = slider.slider.value;
    }

    public void StopChange()
    {
        slider.slider.value = Mathf.Clamp(slider.slider.value, 0.0f, slider.slider.maxValue);
    }

    public void SetFieldValue(object value)
    {
        slider.slider.value = (int)value;
    }

    void InitializeUndoRedoListeners()
    {
        // Wires both the slider and its text input, so focusing either one records the value and
        // leaving either one clamps it.
        SelectEvent sliderSelect = slider.slider.gameObject.AddComponent<SelectEvent>();
        sliderSelect.onSelect.AddListener((data) => { StartChange(); });
        DeselectEvent sliderDeselect = slider.slider.gameObject.AddComponent<DeselectEvent>();
        sliderDeselect.onDeselect.AddListener((data) => { StopChange(); });

        SelectEvent textSelect = slider.text.gameObject.AddComponent<SelectEvent>();
        textSelect.onSelect.AddListener((data) => { StartChange(); });
        DeselectEvent textDeselect = slider.text.gameObject.AddComponent<DeselectEvent>();
        textDeselect.onDeselect.AddListener((data) => { StopChange(); });
    }
}

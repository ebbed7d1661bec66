/*
 * Drives the video play-time slider for a parent ForegroundVideoPlaySettings. initData binds to
 * the parent and sets up the slider, after which onChangeValue forwards values to the parent's
 * OnTimeLineValueChanged. Selecting the slider or its text records the value in mPrevVal, and
 * deselecting clamps it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeLine : MonoBehaviour {
    
    public SliderWithInput slider;
    protected object mPrevVal = null;
    protected ForegroundVideoPlaySettings parent;
    
    public void initData(float maxValue, float currentValue = 0.0f )
    {
        // The parent must be set here before onChangeValue runs, or that call throws.
        parent = transform.parent.GetComponent<ForegroundVideoPlaySettings>();
        // A non-positive start value means the full length, so initData(10) starts the slider at
        // 10 within the range 1..10.
        if (currentValue <= 0.0f)
            currentValue = maxValue;
        
        slider.init("Video play time", 1.0f, maxValue, currentValue, false);
        InitializeUndoRedoListeners();
    }

    public void clear()
    {
    }

    public void onChangeValue(float value)
    {
        parent.OnTimeLineValueChanged(value);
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
        // Each initData call adds another set of select and deselect components, so their handlers
        // run once per call made.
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

/*
 * Keeps a two-handle range, two input fields and a change event in step. init and each parsed
 * field edit both go through SetValue, which rounds, clamps to the limits, keeps min at most max,
 * and writes the range back to the fields. onChange is raised only when an end actually moved.
 * Text that does not parse just restores the shown values.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A two-handle range slider with an input field per end; a changed range raises onChange.
/// </summary>
public class SliderWithTwoHandleAndInputFields : MonoBehaviour
{
    [Serializable]
    public class RangeEvent : UnityEvent<RangeOfTwoValue> {}

    public RangeEvent onChange = new RangeEvent();
    public Text caption;
    public RangeSlider slider;
    public InputField minInput;
    public InputField maxInput;

    void Awake()
    {
        minInput.onEndEdit.AddListener(text => OnEndEdit(text, true));
        maxInput.onEndEdit.AddListener(text => OnEndEdit(text, false));
    }

    public void init(string caption, float minLimit, float maxLimit, RangeOfTwoValue value, bool wholeNumbers)
    {
        this.caption.text = caption;
        slider.minLimit = minLimit;
        slider.maxLimit = maxLimit;
        slider.wholeNumbers = wholeNumbers;
        SetValue(value.minValue, value.maxValue);
    }

    void OnEndEdit(string text, bool isMin)
    {
        float v;
        RangeOfTwoValue range = slider.value;
        // An edited end cannot pass the other: with range 2..8, typing 10 in the min field calls
        // SetValue(8, 8).
        if (!float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
            ShowValue();
        else if (isMin)
            SetValue(Mathf.Min(v, range.maxValue), range.maxValue);
        else
            SetValue(range.minValue, Mathf.Max(v, range.minValue));
    }

    void SetValue(float min, float max)
    {
        if (slider.wholeNumbers)
        {
            min = Mathf.Round(min);
            max = Mathf.Round(max);
        }
        // min is clamped first and max is then clamped between min and maxLimit, so min never
        // exceeds max; with limits 0..10 and wholeNumbers, SetValue(3.6, 2) gives 4..4.
        min = Mathf.Clamp(min, slider.minLimit, slider.maxLimit);
        RangeOfTwoValue value = new RangeOfTwoValue(min, Mathf.Clamp(max, min, slider.maxLimit));
        // Compared before overwriting, so an init with the stored range raises nothing.
        bool changed = value.minValue != slider.value.minValue || value.maxValue != slider.value.maxValue;
        slider.value = value;
        ShowValue();
        if (changed)
            onChange.Invoke(value);
    }

    void ShowValue()
    {
        minInput.text = slider.value.minValue.ToString(CultureInfo.InvariantCulture);
        maxInput.text = slider.value.maxValue.ToString(CultureInfo.InvariantCulture);
    }
}

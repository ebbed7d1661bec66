/*
 * Keeps a slider and an input field in step: every slider change rewrites the field, and an edited
 * field is parsed into the slider, which the field then shows again.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A captioned slider whose input field shows its value and sets it when edited.
/// </summary>
public class SliderWithInput : MonoBehaviour
{
    public Text caption;
    public Slider slider;
    public InputField text;

    void Awake()
    {
        slider.onValueChanged.AddListener(value => ShowValue());
        text.onEndEdit.AddListener(OnTextEndEdit);
    }

    public void init(string caption, float min, float max, float value, bool wholeNumbers)
    {
        this.caption.text = caption;
        slider.wholeNumbers = wholeNumbers;
        slider.minValue = min;
        slider.maxValue = max;
        slider.value = value;
        ShowValue();
    }

    void OnTextEndEdit(string input)
    {
        float value;
        if (float.TryParse(input, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
        {
            // The slider clamps the value, and rounds it when wholeNumbers is set, so "150" with
            // max 100 puts 100 back in the field; text that does not parse is replaced by the
            // current value.
            slider.value = value;
        }
        ShowValue();
    }

    void ShowValue()
    {
        text.text = slider.value.ToString(CultureInfo.InvariantCulture);
    }
}

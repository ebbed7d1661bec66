/*
 * Keeps one two-handle time range slider per effect name, each spanning zero to the project's
 * video duration. Adding an effect creates a slider from cellPrefab and reports its range through
 * onTimeLineValueChangedOrAdded, and later slider edits report the same way. Removing an effect
 * destroys its slider and calls onRemoveTimeLine. When the total duration changes, ChangeLimits
 * resets every slider's limits, and the empty-list text is shown whenever no sliders remain.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class TimeLineListController : MonoBehaviour {

    [SerializeField] GameObject cellPrefab;
    [SerializeField] ScrollRect scrollRect;
    [SerializeField] GameObject emptyListTextHolder;

    /// <summary>
    /// Keyed by effect name, so each effect has at most one slider.
    /// </summary>
    Dictionary<string, ListElement> list = new Dictionary<string, ListElement>();

    internal UnityAction<string> onRemoveTimeLine;
    internal UnityAction<string, float, float> onTimeLineValueChangedOrAdded;

    struct ListElement {
        public string displayName;
        public SliderWithTwoHandleAndInputFields slider;
    }
    
    internal void ShowOrHideEmptyListTextHolder (bool show) {
        emptyListTextHolder.SetActive(show);
    }
    
    private void Start()
    {
        ProjectSettingsController.Instance.generalVideoSettingsController.onTotalDurationValueChanged += ChangeLimits;
    }

    internal void AddEffect (string effectName) { //Effect will be added if it dosn't exist in list
        RangeOfTwoValue defaultValue = new RangeOfTwoValue(0f, ProjectSettingsController.Instance.data.generalVideoSettings.duration);

        if (!list.ContainsKey(effectName)) { //If effect does not exist in the list
            GameObject sliderPanel = Instantiate(cellPrefab, scrollRect.content, false); //Create a new empty slider

            ListElement element = new ListElement();
            FilterData completeListElement = FilterDataContainer.sharedInstance.fullFilterList.Find(listObject => listObject.name.Equals(effectName));
            element.displayName = completeListElement.displayName;
            element.slider = sliderPanel.GetComponent<SliderWithTwoHandleAndInputFields>();
            // onTimeLineValueChangedOrAdded must be assigned before the first change, since
            // invoking a null delegate throws.
            element.slider.onChange.AddListener(changedValue =>
            {
                onTimeLineValueChangedOrAdded(effectName, changedValue.minValue, changedValue.maxValue);
            });
            element.slider.init(element.displayName, defaultValue.minValue, defaultValue.maxValue, defaultValue, false); //Set start values
            // Fires the change handler once with the initial full range, so the listener learns
            // about the new effect without a user edit.
            element.slider.onChange.Invoke(element.slider.slider.value);
            list.Add(effectName, element);
        }
        
        emptyListTextHolder.SetActive(false);
    }

    internal void ChangeLimits(float duration)
    {
        foreach (string effectName in list.Keys)
        {
            RangeOfTwoValue defaultValue = new RangeOfTwoValue(0f, ProjectSettingsController.Instance.data.generalVideoSettings.duration);
            RangeOfTwoValue originalValue = list[effectName].slider.slider.value;

            // A max handle sitting at the old limit follows the new duration, while others stay
            // put: with the limit raised from 10 to 20, a range of 0–10 becomes 0–20 but 2–7 stays
            // 2–7.
            originalValue.maxValue = originalValue.maxValue == list[effectName].slider.slider.maxLimit ? defaultValue.maxValue : originalValue.maxValue;
            list[effectName].slider.init(list[effectName].displayName, defaultValue.minValue, defaultValue.maxValue, originalValue, false);
        }
    }

    internal void RemoveEffect(string effectName)
    {
        if (list.ContainsKey(effectName))
        {
            Destroy(list[effectName].slider.gameObject); //Destroy slider object
            list.Remove(effectName); //Remove list element
            onRemoveTimeLine(effectName);
        }

        if (list.Count == 0) //Show empty text holder if list is empty
            emptyListTextHolder.SetActive(true);
    }

    internal void SetValue (string effectName, RangeOfTwoValue newValue) {
        // Throws if the effect was never added; SetValues adds it first, and for an existing name
        // AddEffect keeps the slider, so only its range is replaced.
        SliderWithTwoHandleAndInputFields slider = list[effectName].slider;
        slider.init(list[effectName].displayName, 0, ProjectSettingsController.Instance.data.generalVideoSettings.duration, newValue, false);
    }

    internal void SetValues(Dictionary<string, RangeOfTwoValue> effectTimeLines)
    {
        foreach (string effectName in effectTimeLines.Keys)
        {
            AddEffect(effectName);
            SetValue(effectName, effectTimeLines[effectName]);
        }
    }
}

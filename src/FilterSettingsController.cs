/*
 * Show rebuilds one input row per field of a filter, naming each row after its field, and routes
 * each row's end-edit to OnEdit with the filter and field names. OnEdit parses the text for the
 * field's kind, restores the shown value on bad input, skips unchanged values, records an undo
 * step and then applies the value through SetFieldValue. SetFieldValue notifies onSettingsChanged
 * and refreshes the row only while that filter is still shown.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a row per field of the selected filter; an edit is recorded and sent to the filter.
/// </summary>
public class FilterSettingsController : MonoBehaviour
{
    public Text FilterNameText;
    public Transform FieldsParent;
    public GameObject FieldPrefab;
    private string shownFilter;

    public void Show(FilterData data)
    {
        shownFilter = data.name;
        FilterNameText.text = data.displayName;
        // DestroyImmediate removes rows at once, and walking from the end keeps the indices valid.
        // With deferred destruction, old rows of the same name would remain for ShowValue's Find
        // to hit.
        for (int i = FieldsParent.childCount - 1; i >= 0; i--)
            DestroyImmediate(FieldsParent.GetChild(i).gameObject);
        foreach (FilterFieldDescription field in data.fieldDescriptions)
        {
            GameObject row = Instantiate(FieldPrefab, FieldsParent, false);
            row.name = field.fieldName;
            row.transform.Find("Label").GetComponent<Text>().text = field.fieldName;
            InputField input = row.GetComponent<InputField>();
            input.text = Format(field);
            // The listener carries names rather than the description, so each edit looks the
            // current field object up again.
            string filterName = data.name, fieldName = field.fieldName;
            input.onEndEdit.AddListener(text => OnEdit(filterName, fieldName, text));
        }
    }

    void OnEdit(string filterName, string fieldName, string text)
    {
        FilterFieldDescription field = FindField(filterName, fieldName);
        object oldValue = field.GetValue(), newValue = Parse(field, text);
        // Text that does not parse, and any field whose kind Parse does not handle, is put back to
        // the stored value.
        if (newValue == null)
        {
            ShowValue(filterName, field);
            return;
        }
        // Boxed values compare by value: with 0.5 stored, typing 0.50 parses to 0.5 and records
        // nothing.
        if (newValue.Equals(oldValue))
            return;
        // The step is recorded with the old and new values before the new value is applied.
        ActionsController.Instance.ChangeFieldValue(filterName, fieldName, oldValue, newValue);
        SetFieldValue(filterName, fieldName, newValue);
    }

    public void SetFieldValue(string filterName, string fieldName, object value)
    {
        FilterFieldDescription field = FindField(filterName, fieldName);
        field.SetValue(value);
        FilterSettingsContainer.sharedInstance.onSettingsChanged(field, filterName);
        ShowValue(filterName, field);
    }

    void ShowValue(string filterName, FilterFieldDescription field)
    {
        // Rows exist only for the shown filter. SetFieldValue on another filter updates its data
        // without touching the view.
        if (filterName == shownFilter)
            FieldsParent.Find(field.fieldName).GetComponent<InputField>().text = Format(field);
    }

    static FilterFieldDescription FindField(string filterName, string fieldName)
    {
        FilterData data = FilterDataContainer.sharedInstance.fullFilterList.Find(filter => filter.name == filterName);
        // An unknown filter name makes data null and throws here; an unknown field name returns
        // null.
        return data.fieldDescriptions.Find(field => field.fieldName == fieldName);
    }

    static string Format(FilterFieldDescription field)
    {
        // Invariant culture keeps the decimal point, so 0.5 shows as 0.5 under any locale,
        // matching what Parse accepts.
        return System.Convert.ToString(field.GetValue(), CultureInfo.InvariantCulture);
    }

    static object Parse(FilterFieldDescription field, string text)
    {
        float f;
        int i;
        bool b;
        switch (FilterFieldDescription.typeFromString(field.type))
        {
            case FilterFieldType.Float:
                if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) return f;
                break;
            case FilterFieldType.Int:
                if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return i;
                break;
            case FilterFieldType.Boolean:
                // bool.TryParse ignores case and surrounding spaces, so it accepts true or False
                // but not 1.
                if (bool.TryParse(text, out b)) return b;
                break;
        }
        return null;
    }
}

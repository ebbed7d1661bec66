using System;
using System.Collections.Generic;

/// <summary>
/// A filter's name, shown name and field settings.
/// </summary>
[Serializable]
public class FilterData
{
    public string name;
    public string displayName;
    public List<FilterFieldDescription> fieldDescriptions = new List<FilterFieldDescription>();

    public void copyValuesFrom(FilterData other)
    {
        name = other.name;
        displayName = other.displayName;
        fieldDescriptions = other.fieldDescriptions.ConvertAll(field => field.Clone());
    }
}

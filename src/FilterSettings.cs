using System;

/// <summary>
/// The settings view of a filter: the same objects as FilterData, read by filter name.
/// </summary>
[Serializable]
public class FilterSettings : FilterData
{
    public string filterName { get { return name; } }
}

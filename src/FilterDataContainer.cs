using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The filter list seen as FilterData (the same objects as FilterSettingsContainer.fullList).
/// </summary>
public class FilterDataContainer : MonoBehaviour
{
    public static FilterDataContainer sharedInstance;

    public List<FilterData> fullFilterList
    {
        get { return new List<FilterData>(FilterSettingsContainer.sharedInstance.fullList); }
    }

    void Awake()
    {
        sharedInstance = this;
    }
}

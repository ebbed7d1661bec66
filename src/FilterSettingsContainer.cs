/*
 * Awake publishes the instance and reads filters.json from the Resources folder under
 * Application.dataPath with JsonUtility. The file's top-level object needs a filters array, and a
 * missing file throws there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Loads every filter's settings from Resources/filters.json and reports field changes.
/// </summary>
public class FilterSettingsContainer : MonoBehaviour
{
    [Serializable]
    private class FilterList
    {
        public List<FilterSettings> filters;
    }

    public static FilterSettingsContainer sharedInstance;
    /// <summary>
    /// FilterSettingsController.SetFieldValue calls this without a null check, so it must be set
    /// before the first field edit.
    /// </summary>
    public UnityAction<FilterFieldDescription, string> onSettingsChanged;
    public List<FilterSettings> fullList;

    void Awake()
    {
        sharedInstance = this;
        fullList = JsonUtility.FromJson<FilterList>(File.ReadAllText(Application.dataPath + "/Resources/filters.json")).filters;
    }
}

/*
 * Adds image filter components, chosen by type name, to the background camera and keeps them in
 * step with their settings through reflection. ImplementFilter looks up a filter's FilterSettings,
 * adds the component and copies each public instance field's current value onto it; a Camera field
 * gets its own clone of the blend camera. Edits coming from FilterSettingsContainer reach
 * dataChanged, which writes the one changed field. Each filter is recorded as an
 * ImplementedFilter, and CheckFilterVisibility enables each one only while the current time lies
 * inside its timeline range. Awake must run before Start, since Start's subscription can call
 * dataChanged, which needs the list.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class CameraFilterController : MonoBehaviour {

    /// <summary>
    /// Set on every Awake, so the last instance to wake wins.
    /// </summary>
    public static CameraFilterController sharedInstance;


    /// <summary>
    /// One entry per added component; lookups by type return the first match.
    /// </summary>
    private List<ImplementedFilter> implementedFilters;

    public void Awake()
    {
        CameraFilterController.sharedInstance = this;
        implementedFilters = new List<ImplementedFilter>();
    }

	public void Start () {
        // From here on every settings edit is routed to dataChanged.
        FilterSettingsContainer.sharedInstance.onSettingsChanged += dataChanged;
    }

    public void installFilter(string filterName)
    {
		Debug.LogWarning ("install filter :"+filterName);
        ImplementFilter(filterName);
		ProjectSettingsController.Instance.timeLineListController.AddEffect (filterName);
    }

    public void deinstallFilter(string filterName)
    {
		Debug.LogWarning ("deinstall filter :"+filterName);
        RemoveFilter(filterName);
		ProjectSettingsController.Instance.timeLineListController.RemoveEffect (filterName);
    }

    /// <summary>
    /// filterName must resolve through Type.GetType, so it has to be a full type name that the
    /// runtime can find. A filter that is not installed is skipped. The field must be a public
    /// field, or GetField returns null and reading its type throws.
    /// </summary>
    public void dataChanged(FilterFieldDescription field, string filterName)
    {
        Debug.Log("data changed in filter:" + filterName + ", fieldName:"+field.fieldName);
        Type filterType = Type.GetType(filterName);
        ImplementedFilter filter = implementedFilters.Find((ImplementedFilter element) =>
        {
            return element.script.GetType() == filterType;
        });

        if (filter != null)
        {
            FieldInfo info = filterType.GetField(field.fieldName);
            // The field's CLR type name picks which current value to write.
            FilterFieldType fieldType = FilterFieldDescription.typeFromString(info.FieldType.ToString());
            switch (fieldType)
            {
                case FilterFieldType.Float:
                    info.SetValue(filter.script, field.currentFloatValue);
                    break;
                case FilterFieldType.Int:
                    info.SetValue(filter.script, field.currentIntValue);
                    break;
                case FilterFieldType.Vector2:
                    info.SetValue(filter.script, field.currentVector2Value);
                    break;
                case FilterFieldType.Vector3:
                    info.SetValue(filter.script, field.currentVector3Value);
                    break;
                case FilterFieldType.Color:
                    info.SetValue(filter.script, field.currentColorValue);
                    break;
                case FilterFieldType.Enum:
                    info.SetValue(filter.script, field.currentEnumValue);
                    break;
                case FilterFieldType.Boolean:
                    info.SetValue(filter.script, field.currentBooleanValue);
                    break;
                case FilterFieldType.Texture2D:

                    // For names containing "Lut_", the texture is fetched by name, assigned and
                    // passed to the filter's public Convert method, which must exist and take one
                    // texture argument. Other filters do not take texture changes.
                    if (filterName.Contains("Lut_"))
                    {
                        var tex = LutTextureContainer.GetTextureByName(field.currentTexture2DValue);
                        info.SetValue(filter.script, tex);
                        Type type = filter.script.GetType();
                        MethodInfo Convert = type.GetMethod("Convert");
                        Convert.Invoke(filter.script, new object[] { tex });

                    }
                    else
                    {
                        Debug.LogWarningFormat("No have dataChanged handler for filed {0} in effect {1} ",info.Name,filterName);
                    }
                    break;
                // Field types outside the listed cases are not written.
                default:
                    break;
            }
        }
    }

    public void EnableImplementedFilters(bool isEnable)
    {
        foreach(var filter in implementedFilters)
        {
            filter.Enable(isEnable);
        }
    }

    /// <summary>
    /// An unknown filter name does nothing. Each copied field needs a matching field description
    /// for the typed cases, since a null description throws when its value is read.
    /// </summary>
    public void ImplementFilter(string filterName)
    {
        var settings = FilterSettingsContainer.sharedInstance.fullList;
        var filterSetting = settings.Find((FilterSettings element) =>
        {
            return element.filterName.Equals(filterName);
        });

        if (filterSetting != null)
        {
            ImplementedFilter implemented = new ImplementedFilter();

            Type type = Type.GetType(filterName);
            // The component goes on the background camera's GameObject, so it acts on that
            // camera's rendering.
            MonoBehaviour instance = (MonoBehaviour)CameraController.Instance.BackgroundCamera.gameObject.AddComponent(type);
            var infos = type.GetFields();
            foreach (var fieldInfo in infos)
            {
                // Static and NonSerialized fields are left at the component's own defaults.
                if (!fieldInfo.IsPublic || fieldInfo.IsStatic || fieldInfo.IsNotSerialized)
                {
                    continue;
                }

                var fieldSettings = filterSetting.fieldDescriptions.Find((FilterFieldDescription element) => { return element.fieldName.Equals(fieldInfo.Name); });
                FilterFieldType fieldType = FilterFieldDescription.typeFromString(fieldInfo.FieldType.ToString());
                switch (fieldType)
                {
                    case FilterFieldType.Float:
                        fieldInfo.SetValue(instance, fieldSettings.currentFloatValue);
                        break;
                    case FilterFieldType.Int:
                        fieldInfo.SetValue(instance, fieldSettings.currentIntValue);
                        break;
                    case FilterFieldType.Vector2:
                        fieldInfo.SetValue(instance, fieldSettings.currentVector2Value);
                        break;
                    case FilterFieldType.Vector3:
                        fieldInfo.SetValue(instance, fieldSettings.currentVector3Value);
                        break;
                    case FilterFieldType.Color:
                        fieldInfo.SetValue(instance, fieldSettings.currentColorValue);
                        break;
                    case FilterFieldType.Enum:
                        fieldInfo.SetValue(instance, fieldSettings.currentEnumValue);
                        break;
                    case FilterFieldType.Boolean:
                        fieldInfo.SetValue(instance, fieldSettings.currentBooleanValue);
                        break;
                    case FilterFieldType.Texture2D:
                        if (filterName.Contains("Lut_"))
                        {
                            var tex = LutTextureContainer.GetTextureByName(fieldSettings.currentTexture2DValue);
                            fieldInfo.SetValue(instance, tex);
                            Type inst_type = instance.GetType();
                            MethodInfo Convert = inst_type.GetMethod("Convert");
                            Convert.Invoke(instance, new object[] { tex });

                        }
                        else
                        {
                            Debug.LogWarningFormat("No have ImplementFilter handler for filed {0} in effect {1} ", fieldInfo.Name, filterName);
                        }
                        break;
                    default:
                        // The clone is parented to the background camera with the same position,
                        // rotation and unit scale, so it moves with it. It takes the background
                        // colour but keeps its own alpha: a background of (0.2, 0.4, 0.6, 1) and a
                        // clone alpha of 0.5 give (0.2, 0.4, 0.6, 0.5).
                        if (fieldInfo.FieldType.ToString().Equals("UnityEngine.Camera"))
                        {
                            implemented.blendCamera = Instantiate<Camera>(CameraController.Instance.BlendCamera);
                            implemented.blendCamera.transform.parent = CameraController.Instance.BackgroundCamera.transform;
                            implemented.blendCamera.transform.position = CameraController.Instance.BackgroundCamera.transform.position;
                            implemented.blendCamera.transform.rotation = CameraController.Instance.BackgroundCamera.transform.rotation;
                            implemented.blendCamera.transform.localScale = Vector3.one;

                            fieldInfo.SetValue(instance, implemented.blendCamera);

                            var color = CameraController.Instance.BackgroundCamera.backgroundColor;
                            color.a = implemented.blendCamera.backgroundColor.a;
                            implemented.blendCamera.backgroundColor = color;
                        }
                        break;
                }
            }
            implemented.script = instance;
            implementedFilters.Add(implemented);
            // A new filter starts enabled only if playback is running.
            implemented.Enable(GameController.Instance.IsPlay);
        }
    }

    /// <summary>
    /// Uses the same alpha-keeping rule as ImplementFilter; color is a struct copy, so the caller's
    /// value is unchanged.
    /// </summary>
    internal void SetBlendCameraColor(Color color)
    {
        foreach (var filter in implementedFilters)
        {
            if (filter.blendCamera != null)
            {
                color.a = filter.blendCamera.backgroundColor.a;
                filter.blendCamera.backgroundColor = color;
            }
        }
    }

    /// <summary>
    /// Removes only the first entry of that type, destroying its component and any blend camera at
    /// once; a filter that is not installed is a no-op.
    /// </summary>
    public void RemoveFilter(string filterName)
    {
        Type filterType = Type.GetType(filterName);
        int indexOfFilter = implementedFilters.FindIndex((ImplementedFilter element) =>
        {
            return element.script.GetType() == filterType;
        });
        if (indexOfFilter >= 0)
        {
            DestroyImmediate(implementedFilters[indexOfFilter].script);
            if(implementedFilters[indexOfFilter].blendCamera != null)
            {
                DestroyImmediate(implementedFilters[indexOfFilter].blendCamera.gameObject);
            }
            implementedFilters.RemoveAt(indexOfFilter);
        }
    }

    /// <summary>
    /// Each filter's range is found under its full type name in the project's effect timelines.
    /// </summary>
    internal void CheckFilterVisibility(float time)
    {
        foreach (var implementedFilter in implementedFilters)
        {
            var type = implementedFilter.script.GetType();
            var settings = ProjectSettingsController.Instance.data.effectTimeLines[type.ToString()];

            // On when the range is non-empty and min <= time <= max, within epsilon. With min 2
            // and max 5, a time of 1 is off, 3 and 5 are on, and 5.1 is off; with min and max both
            // 3 the filter is always off.
            implementedFilter.Enable(settings.maxValue - settings.minValue > Mathf.Epsilon && (time - settings.minValue) > -Mathf.Epsilon && (time - settings.maxValue) < Mathf.Epsilon);
        }
    }
}

/*
 * Stores one filter field as a type name plus one slot per supported kind; only the slot matching
 * type is used. typeFromString maps the stored type name to a FilterFieldType. GetValue and
 * SetValue go through it to read or write the matching slot as a boxed object. Clone gives
 * FilterData.copyValuesFrom an independent copy.
 */
using System;
using UnityEngine;

/// <summary>
/// One public field of a filter component: its type name and current value.
/// </summary>
[Serializable]
public class FilterFieldDescription
{
    public string fieldName;
    public string type;
    public float currentFloatValue;
    public int currentIntValue;
    public Vector2 currentVector2Value;
    public Vector3 currentVector3Value;
    public Color currentColorValue;
    public int currentEnumValue;
    public bool currentBooleanValue;
    public string currentTexture2DValue;

    public static FilterFieldType typeFromString(string typeName)
    {
        switch (typeName)
        {
            case "System.Single": return FilterFieldType.Float;
            case "System.Int32": return FilterFieldType.Int;
            case "UnityEngine.Vector2": return FilterFieldType.Vector2;
            case "UnityEngine.Vector3": return FilterFieldType.Vector3;
            case "UnityEngine.Color": return FilterFieldType.Color;
            case "System.Boolean": return FilterFieldType.Boolean;
            case "UnityEngine.Texture2D": return FilterFieldType.Texture2D;
        }
        // Any other name is looked up with Type.GetType, which without an assembly name only
        // searches the calling assembly and mscorlib. An enum type resolves to Enum; an unknown or
        // non-enum name resolves to Other.
        Type enumType = Type.GetType(typeName);
        return enumType != null && enumType.IsEnum ? FilterFieldType.Enum : FilterFieldType.Other;
    }

    public object GetValue()
    {
        switch (typeFromString(type))
        {
            case FilterFieldType.Float: return currentFloatValue;
            case FilterFieldType.Int: return currentIntValue;
            case FilterFieldType.Boolean: return currentBooleanValue;
        }
        // Vector, colour, enum and texture fields come back as null, which
        // FilterSettingsController.Format shows as an empty string.
        return null;
    }

    public void SetValue(object value)
    {
        switch (typeFromString(type))
        {
            case FilterFieldType.Float: currentFloatValue = (float)value; break;
            case FilterFieldType.Int: currentIntValue = (int)value; break;
            // The boxed value must match the kind exactly: a boxed int passed for a Float field
            // throws InvalidCastException.
            case FilterFieldType.Boolean: currentBooleanValue = (bool)value; break;
        }
    }

    public FilterFieldDescription Clone()
    {
        // A shallow copy. Every slot is a value type or a string, so the copy shares nothing that
        // can change under it.
        return (FilterFieldDescription)MemberwiseClone();
    }
}

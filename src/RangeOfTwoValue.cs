using System;

/// <summary>
/// A range from minValue to maxValue (an effect's time line).
/// </summary>
[Serializable]
public struct RangeOfTwoValue
{
    public float minValue;
    public float maxValue;

    public RangeOfTwoValue(float min, float max)
    {
        minValue = min;
        maxValue = max;
    }
}

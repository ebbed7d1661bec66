using UnityEngine;

/// <summary>
/// The state of a two-handle slider: its limits and the chosen range.
/// </summary>
public class RangeSlider : MonoBehaviour
{
    public float minLimit, maxLimit;
    public bool wholeNumbers;
    public RangeOfTwoValue value;
}

using UnityEngine;

/// <summary>
/// The state of a two-handle slider: its limits and the chosen range.
/// </summary>
public class RangeSlider : MonoBehaviour
{
    public float minLimit;
    public float maxLimit;
    public bool wholeNumbers;
    public RangeOfTwoValue value;
}

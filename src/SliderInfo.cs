public class SliderInfo
{
    public float Min, Max, Val;

    public SliderInfo(float min, float max, float val)
    {
        Min = min;
        Max = max;
        Val = val;
    }
}

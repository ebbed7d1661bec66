/// <summary>
/// Carries two strings naming a frame rate and a resolution; both start null.
/// </summary>
public class AnimationSettings
{
    public string FramerateName;
    public string ResolutionName;
}

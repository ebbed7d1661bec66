public class AnimationSettings
{
    public string FramerateName, ResolutionName;
}

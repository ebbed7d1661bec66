/// <summary>
/// Marks whether something is static or animated.
/// </summary>
public enum StaticOrAnimated
{
	Static,
	Animated
}

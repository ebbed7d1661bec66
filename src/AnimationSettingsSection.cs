/// <summary>
/// Names the single bar button in the animation settings area.
/// </summary>
public enum AnimationSettingsSection
{
	AnimationBarButton
}

public enum AnimationPropertyType
{
	Texture,
	Text,
	Color
}

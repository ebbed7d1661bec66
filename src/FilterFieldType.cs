/// <summary>
/// The kinds of filter field the settings know how to store.
/// </summary>
public enum FilterFieldType
{
    Float,
    Int,
    Vector2,
    Vector3,
    Color,
    Enum,
    Boolean,
    Texture2D,
    Other
}

/// <summary>
/// Holds one public Name string and nothing else.
/// </summary>
public class UserRoleSettings
{
    public string Name;
}

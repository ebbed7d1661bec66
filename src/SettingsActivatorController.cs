/*
 * Stores the UserRoleSettings object passed to SetSettings in a public field.
 */
using UnityEngine;

public class SettingsActivatorController : MonoBehaviour
{
    public UserRoleSettings Settings;

    public void SetSettings(UserRoleSettings s)
    {
        Settings = s;
    }
}

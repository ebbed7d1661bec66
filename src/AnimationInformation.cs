/*
 * Holds a list of user role settings. The list is created empty, so callers can add to it at once.
 */
using System.Collections.Generic;

public class AnimationInformation
{
    public List<UserRoleSettings> Users = new List<UserRoleSettings>();
}

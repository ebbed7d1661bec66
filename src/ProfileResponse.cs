/*
 * Parses a JSON profile reply into a display name, a description and an avatar URL.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class ProfileResponse : MonoBehaviour
{
    public string Status;
    public string DisplayName;
    public string Description;
    public string AvatarUrl;

    public ProfileResponse(string response)
    {
        var dict = Json.Deserialize(response) as Dictionary<string, object>;

        // Success is decided by the presence of "display_name". Otherwise Status takes the "error"
        // text and the other fields stay unset.
        if (dict.ContainsKey("display_name"))
        {
            Status = "Ok";
            DisplayName = dict["display_name"].ToString();
            Description = dict["description"].ToString();
            AvatarUrl = dict["avatar_url"].ToString();
        }
        else
        {
            Status = dict["error"].ToString();
        }
    }
}

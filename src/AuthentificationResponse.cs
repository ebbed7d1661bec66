/*
 * Parses a JSON authentication reply into a status string and an integer flag.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;
using System;


public class AuthentificationResponse : MonoBehaviour 
{
    public string Status;
    public Int32 Authentificated;

    public AuthentificationResponse(string response)
    {
        var dict = Json.Deserialize(response) as Dictionary<string, object>;

        // A reply without "authenticated" is treated as an error reply: its "error" text becomes
        // Status and Authentificated is set to -1.
        if (dict.ContainsKey("authenticated"))
        {
            Status = "Ok";
            Authentificated = Int32.Parse(dict["authenticated"].ToString());
        }
        else
        {
            Status = dict["error"].ToString();
            Authentificated = -1;
        }

    }
}

using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// The licence server's answer; a missing key leaves its field null.
/// </summary>
public class Response
{
    public string Code;
    public string Message;
    public string SchemeId;

    public Response(string json)
    {
        Dictionary<string, object> dict = Json.Deserialize(json) as Dictionary<string, object>;
        Code = Read(dict, "code");
        Message = Read(dict, "message");
        SchemeId = Read(dict, "scheme_id");
    }

    static string Read(Dictionary<string, object> dict, string key)
    {
        object value;
        return dict.TryGetValue(key, out value) && value != null ? value.ToString() : null;
    }
}

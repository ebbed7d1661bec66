// Stand-in for SimpleJSON (JSON.Parse, JSONNode and its kinds) over System.Text.Json.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A parsed JSON value; a missing key or index reads as a node whose Value is "".
    /// </summary>
    public class JSONNode
    {
        public virtual JSONNode this[string key] => new JSONData("");
        public virtual JSONNode this[int index] => new JSONData("");
        public virtual string Value => "";
        public virtual int Count => 0;
        public virtual IEnumerable<JSONNode> Childs => Enumerable.Empty<JSONNode>();
        public JSONArray AsArray => this as JSONArray;
        public int AsInt => int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;
        public bool AsBool => bool.TryParse(Value, out var v) ? v : Value != "";
    }

    /// <summary>A JSON array.</summary>
    public class JSONArray : JSONNode
    {
        internal List<JSONNode> List = new List<JSONNode>();
        public override JSONNode this[int index] => index >= 0 && index < List.Count ? List[index] : new JSONData("");
        public override int Count => List.Count;
        public override IEnumerable<JSONNode> Childs => List;
    }

    /// <summary>A JSON object.</summary>
    public class JSONClass : JSONNode
    {
        internal Dictionary<string, JSONNode> Dict = new Dictionary<string, JSONNode>();
        public override JSONNode this[string key] => Dict.TryGetValue(key, out var v) ? v : new JSONData("");
        public override int Count => Dict.Count;
        public override IEnumerable<JSONNode> Childs => Dict.Values;
    }

    /// <summary>A string, number, bool or null, kept as its text.</summary>
    public class JSONData : JSONNode
    {
        string _value;
        public JSONData(string value)
        {
            _value = value;
        }

        public override string Value => _value;
    }

    /// <summary>Entry point: JSON.Parse.</summary>
    public static class JSON
    {
        public static JSONNode Parse(string json)
        {
            // JsonDocument.Parse throws on input that SimpleJSON's own lenient parser accepts,
            // such as single-quoted strings, so such text fails here but parses in the library.
            using (var doc = JsonDocument.Parse(json))
                return Convert(doc.RootElement);
        }

        static JSONNode Convert(JsonElement e)
        {
            if (e.ValueKind == JsonValueKind.Array)
            {
                var a = new JSONArray();
                foreach (var item in e.EnumerateArray())
                    a.List.Add(Convert(item));
                return a;
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                var c = new JSONClass();
                foreach (var p in e.EnumerateObject())
                    c.Dict[p.Name] = Convert(p.Value);
                return c;
            }
            return new JSONData(e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText());
        }
    }
}

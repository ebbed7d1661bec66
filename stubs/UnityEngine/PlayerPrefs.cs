// Stand-in for UnityEngine: PlayerPrefs kept in persistentDataPath/PlayerPrefs.json, written on
// every change.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Strings, ints and floats by key; floats are written with a '.' so they read back as floats.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Prefs;
        static string s_Path;

        static Dictionary<string, object> Prefs
        {
            get
            {
                string path = Application.persistentDataPath + "/PlayerPrefs.json";
                if (s_Prefs != null && path == s_Path)
                    return s_Prefs;
                s_Path = path;
                s_Prefs = new Dictionary<string, object>();
                try
                {
                    using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
                    foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    {
                        JsonElement v = p.Value;
                        string raw = v.GetRawText();
                        s_Prefs[p.Name] = v.ValueKind == JsonValueKind.String ? v.GetString()
                            : raw.IndexOfAny(new[] { '.', 'e', 'E' }) < 0 && v.TryGetInt32(out int i) ? i : (object)v.GetSingle();
                    }
                }
                catch (IOException) { }
                catch (JsonException) { }
                return s_Prefs;
            }
        }

        internal static void Reload() => s_Prefs = null;

        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static void DeleteKey(string key)
        {
            Prefs.Remove(key);
            Save();
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            Save();
        }

        public static void Save()
        {
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (KeyValuePair<string, object> p in Prefs)
                {
                    w.WritePropertyName(p.Key);
                    if (p.Value is string s)
                        w.WriteStringValue(s);
                    else if (p.Value is int i)
                        w.WriteNumberValue(i);
                    else
                    {
                        string f = ((float)p.Value).ToString("R", CultureInfo.InvariantCulture);
                        w.WriteRawValue(f.IndexOfAny(new[] { '.', 'E' }) < 0 ? f + ".0" : f);
                    }
                }
                w.WriteEndObject();
            }
            // Each Set and DeleteKey ends here with a write to disk, whereas Unity keeps changes
            // in memory until Save is called or the application quits.
            File.WriteAllBytes(s_Path, ms.ToArray());
        }
    }
}

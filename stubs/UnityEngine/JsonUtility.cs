// Stand-in for UnityEngine: JsonUtility over the fields Unity serializes, with System.Text.Json
// underneath.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// JSON of the public and [SerializeField] fields; Unity object references as {"instanceID":
    /// n}.
    /// </summary>
    public static class JsonUtility
    {
        const int MaxDepth = 10;
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly ConcurrentDictionary<Type, FieldInfo[]> s_Fields = new ConcurrentDictionary<Type, FieldInfo[]>();

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
                return "";
            var ms = new MemoryStream();
            var options = new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (var w = new Utf8JsonWriter(ms, options))
                WriteObject(w, obj, 0);
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            // Unity's JsonUtility.FromJson throws for MonoBehaviour and ScriptableObject types;
            // this stub creates any type through its constructor, Object subclasses included.
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using JsonDocument doc = JsonDocument.Parse(json);
            ReadObject(doc.RootElement, objectToOverwrite, 0);
        }

        // The fields Instantiate copies, less the engine's own base-class state.
        static FieldInfo[] Fields(Type type) => s_Fields.GetOrAdd(type, t => Object.SerializedFields(t)
            .Where(f => !(typeof(Object).IsAssignableFrom(f.DeclaringType) && f.DeclaringType.Assembly == typeof(Object).Assembly)).ToArray());

        static Type Element(Type t) => t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool IsRef(Type t) => typeof(Object).IsAssignableFrom(t);

        static bool IsLeaf(Type t) => (t.IsPrimitive && t != typeof(IntPtr) && t != typeof(UIntPtr)) || t.IsEnum || t == typeof(string);

        static bool IsNested(Type t) => !IsLeaf(t) && !t.IsPrimitive && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
            && !IsRef(t) && !typeof(IEnumerable).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(UnityEventBase).IsAssignableFrom(t);

        static bool CanHold(Type t, int depth) => IsLeaf(t) || IsRef(t) || (IsNested(t) && depth < MaxDepth);

        static bool CanWrite(Type t, int depth)
        {
            Type e = Element(t);
            return e != null ? Element(e) == null && CanHold(e, depth) : CanHold(t, depth);
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            foreach (FieldInfo f in Fields(obj.GetType()))
                if (CanWrite(f.FieldType, depth))
                {
                    w.WritePropertyName(f.Name);
                    WriteValue(w, f.FieldType, f.GetValue(obj), depth);
                }
            w.WriteEndObject();
        }

        static void WriteValue(Utf8JsonWriter w, Type t, object v, int depth)
        {
            Type e = Element(t);
            if (e != null)
            {
                w.WriteStartArray();
                if (v != null)
                    foreach (object x in (IEnumerable)v)
                        WriteValue(w, e, x, depth);
                w.WriteEndArray();
            }
            else if (IsRef(t))
            {
                w.WriteStartObject();
                w.WriteNumber("instanceID", v is Object o && o != null ? o.GetInstanceID() : 0);
                w.WriteEndObject();
            }
            else if (IsNested(t))
                WriteObject(w, v ?? Activator.CreateInstance(t, true), depth + 1);
            else if (v == null || v is string)
                w.WriteStringValue((string)v ?? "");
            else if (v is bool b)
                w.WriteBooleanValue(b);
            else if ((v is float || v is double) && !double.IsFinite(Convert.ToDouble(v)))
                w.WriteStringValue(Convert.ToString(v, Inv));
            else if (v is float f)
                w.WriteNumberValue(f);
            else if (v is double d)
                w.WriteNumberValue(d);
            else if (v is ulong u)
                w.WriteNumberValue(u);
            else
                w.WriteNumberValue(Convert.ToInt64(v, Inv));
        }

        static void ReadObject(JsonElement e, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
                if (CanWrite(f.FieldType, depth) && e.TryGetProperty(f.Name, out JsonElement v))
                    f.SetValue(target, Read(v, f.FieldType, f.GetValue(target), depth));
        }

        static object Read(JsonElement v, Type t, object old, int depth)
        {
            Type el = Element(t);
            if (el != null)
            {
                if (v.ValueKind != JsonValueKind.Array)
                    return old;
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(el));
                foreach (JsonElement x in v.EnumerateArray())
                    list.Add(Read(x, el, el.IsValueType ? Activator.CreateInstance(el) : null, depth));
                if (!t.IsArray)
                    return list;
                Array a = Array.CreateInstance(el, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            if (IsRef(t))
                return old;
            if (IsNested(t))
            {
                if (v.ValueKind != JsonValueKind.Object)
                    return old;
                object o = old ?? Activator.CreateInstance(t, true);
                ReadObject(v, o, depth + 1);
                return o;
            }
            string s = v.ValueKind == JsonValueKind.String ? v.GetString()
                : v.ValueKind == JsonValueKind.Number || v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False ? v.GetRawText() : null;
            if (s == null || t == typeof(string))
                return s ?? old;
            if (t == typeof(bool))
                return bool.TryParse(s, out bool b) ? b : double.TryParse(s, NumberStyles.Float, Inv, out double n) && n != 0;
            if (t == typeof(float) || t == typeof(double))
                return double.TryParse(s, NumberStyles.Float, Inv, out double d) ? (t == typeof(float) ? (object)(float)d : d) : old;
            try
            {
                object x = Convert.ChangeType(decimal.Truncate(decimal.Parse(s, NumberStyles.Float, Inv)), t.IsEnum ? Enum.GetUnderlyingType(t) : t, Inv);
                return t.IsEnum ? Enum.ToObject(t, x) : x;
            }
            catch (Exception)
            {
                return old;
            }
        }
    }
}

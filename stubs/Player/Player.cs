// Stand-in for the host program: loads the game, runs its start and the frame loop, and takes typed
// commands in place of mouse and keyboard (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
    public static class Program
    {
        [DllImport("libc")] static extern int dup(int fd);
        [DllImport("libc")] static extern int dup2(int fd, int fd2);
        [DllImport("libc")] static extern int open(string path, int flags);

        public static int Main(string[] args)
        {
            // Commands come from a private copy of stdin; the programs the game starts (ffmpeg) get
            // /dev/null.
            int commands = dup(0);
            dup2(open("/dev/null", 0), 0);
            Console.SetIn(new StreamReader(new FileStream(new SafeFileHandle((IntPtr)commands, true), FileAccess.Read)));
            Assembly.Load("Game");
            Runtime.Boot();
            Runtime.Frame();
            string line;
            while (!Runtime.QuitRequested && (line = Console.In.ReadLine()) != null)
            {
                Console.Write(Commands.Run(line));
            }
            if (!Runtime.QuitRequested)
            {
                // When the command input runs out, the game quits here, whereas a Unity player
                // keeps running until it is closed.
                Application.Quit();
            }
            return 0;
        }
    }

    /// <summary>
    /// Runs one typed command, then one frame; returns what `show` prints.
    /// </summary>
    public static class Commands
    {
        public static string Run(string line)
        {
            string[] parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
            string output = string.Empty;
            if (parts.Length == 0 || parts[0].StartsWith("#"))
            {
                return output;
            }
            try
            {
                // click, hover, leave and show take the rest of the line as the name, which may
                // hold spaces.
                bool whole = parts[0] == "click" || parts[0] == "hover" || parts[0] == "leave" || parts[0] == "show";
                string name = parts.Length < 2 ? null : whole ? line.Trim().Substring(parts[0].Length).Trim() : parts[1];
                output = Execute(parts[0], name, parts.Length > 2 ? parts[2] : string.Empty);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is NullReferenceException && e.TargetSite.DeclaringType == typeof(Commands))
            {
                output = "cannot run \"" + line.Trim() + "\": " + e.Message + "\n";
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            if (!Runtime.QuitRequested)
            {
                // Exactly one frame runs after each command; blank and comment lines return
                // earlier and run none. A Unity player runs frames continuously on its own.
                Runtime.Frame();
            }
            return output;
        }

        static string Execute(string command, string name, string rest)
        {
            GameObject go = name == null ? null : GameObject.Find(name);
            if (go == null && (name != null || command != "show") && command != "key" && command != "wait" && command != "quit")
            {
                return "no active object " + name + "\n";
            }
            switch (command)
            {
                case "click": Pointer(go, ExecuteEvents.pointerClickHandler); break;
                case "hover": Pointer(go, ExecuteEvents.pointerEnterHandler); break;
                case "leave": Pointer(go, ExecuteEvents.pointerExitHandler); break;
                case "type": Type(go, rest); break;
                case "pick": go.GetComponent<Dropdown>().value = int.Parse(rest); break;
                case "slide": go.GetComponent<Slider>().value = float.Parse(rest, CultureInfo.InvariantCulture); break;
                case "key": Input.Press(name.Split('+').Select(ParseKey).ToArray()); break;
                case "wait": Runtime.RunFor(float.Parse(name, CultureInfo.InvariantCulture)); break;
                case "show": return Show(go);
                case "quit": Application.Quit(); break;
                default: return "unknown command: " + command + "\n";
            }
            return string.Empty;
        }

        static void Pointer<T>(GameObject go, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
        {
            // Sends only this one event, with an empty pointer position, to the named object
            // itself. In Unity the input module also sends pointer down and up around a click and
            // delivers each event to the nearest ancestor that handles it.
            ExecuteEvents.Execute(go, new PointerEventData(EventSystem.current), handler);
        }

        static void Type(GameObject go, string text)
        {
            InputField field = go.GetComponent<InputField>();
            // The whole text is set at once and onEndEdit is then invoked directly. In Unity the
            // text changes key by key and the field raises onEndEdit itself when editing ends.
            Step(() => EventSystem.current.SetSelectedGameObject(go));
            Step(() => field.text = text);
            Step(() => field.onEndEdit.Invoke(field.text));
            Step(() => EventSystem.current.SetSelectedGameObject(null));
        }

        static void Step(System.Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        static KeyCode ParseKey(string key)
        {
            switch (key.ToLowerInvariant())
            {
                case "ctrl": return KeyCode.LeftControl;
                case "shift": return KeyCode.LeftShift;
                case "alt": return KeyCode.LeftAlt;
                case "cmd": return KeyCode.LeftCommand;
            }
            if (key.Length == 1 && char.IsDigit(key[0]))
            {
                return (KeyCode)Enum.Parse(typeof(KeyCode), "Alpha" + key);
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), key, true);
        }

        /// <summary>
        /// The active objects below NAME (all roots when omitted), one a line, with what each
        /// displays.
        /// </summary>
        public static string Show(GameObject top)
        {
            StringBuilder sb = new StringBuilder();
            IEnumerable<GameObject> tops = top == null ? Runtime.Roots : new[] { top };
            foreach (GameObject go in tops)
            {
                Show(sb, go.transform, 0);
            }
            return sb.ToString();
        }

        static void Show(StringBuilder sb, Transform t, int depth)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            sb.Append(' ', depth * 2).Append(t.gameObject.name);
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                string d = Describe(c);
                if (d != null)
                {
                    sb.Append(" | ").Append(d);
                }
            }
            sb.Append('\n');
            for (int i = 0; i < t.childCount; i++)
            {
                Show(sb, t.GetChild(i), depth + 1);
            }
        }

        static string Describe(Component c)
        {
            Behaviour b = c as Behaviour;
            string off = b != null && !b.enabled ? " (off)" : string.Empty;
            switch (c)
            {
                case Text x: return "\"" + x.text + "\"";
                case InputField x: return "field \"" + x.text + "\"" + (x.interactable ? "" : " (locked)");
                case Dropdown x: return "dropdown " + x.value + (x.options.Count > x.value ? " \"" + x.options[x.value].text + "\"" : "");
                case Slider x: return "slider " + F(x.value) + " [" + F(x.minValue) + ".." + F(x.maxValue) + "]" + (x.interactable ? "" : " (locked)");
                case Toggle x: return "toggle " + (x.isOn ? "on" : "off") + (x.interactable ? "" : " (locked)");
                case Button x: return "button" + (x.interactable ? "" : " (locked)");
                case RawImage x: return x.texture == null ? null : "image " + x.texture.width + "x" + x.texture.height;
                case Image x: return x.sprite == null && x.color == Color.white ? null : "image" + (x.sprite == null ? "" : " " + x.sprite.rect.width + "x" + x.sprite.rect.height) + (x.color == Color.white ? "" : " #" + ColorUtilityHex(x.color));
                case Animator x: return "animator " + Fields(x, "m_Parameters");
                case Camera x: return "camera #" + ColorUtilityHex(x.backgroundColor) + (x.targetTexture == null ? "" : " " + x.targetTexture.width + "x" + x.targetTexture.height) + off;
                case AudioSource x: return "audio " + (x.clip == null ? "-" : x.clip.name) + (x.isPlaying ? " playing" : "");
                case Renderer x: return x.sharedMaterial == null ? null : "material #" + ColorUtilityHex(x.sharedMaterial.color) + (x.sharedMaterial.mainTexture == null ? "" : " texture " + x.sharedMaterial.mainTexture.name + " " + x.sharedMaterial.mainTexture.width + "x" + x.sharedMaterial.mainTexture.height);
            }
            if (c is MonoBehaviour && c.GetType().Assembly.GetName().Name == "Game")
            {
                return c.GetType().Name + off + Members(c);
            }
            return null;
        }

        static string Members(Component c)
        {
            List<string> parts = new List<string>();
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            foreach (MemberInfo m in c.GetType().GetMembers(flags))
            {
                object value = null;
                if (m is FieldInfo f && Simple(f.FieldType))
                {
                    value = f.GetValue(c);
                }
                else if (m is PropertyInfo p && p.CanRead && p.GetIndexParameters().Length == 0 && Simple(p.PropertyType))
                {
                    value = p.GetValue(c);
                }
                if (value != null && !m.Name.StartsWith("_") && !(value is string s && s.Length == 0))
                {
                    parts.Add(m.Name + "=" + (value is float v ? F(v) : value));
                }
            }
            return parts.Count == 0 ? string.Empty : " {" + string.Join(", ", parts) + "}";
        }

        static bool Simple(System.Type t)
        {
            return t.IsPrimitive || t.IsEnum || t == typeof(string);
        }

        static string Fields(object o, string field)
        {
            IDictionary d = o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(o) as IDictionary;
            return d == null ? "{}" : "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => k + "=" + d[k])) + "}";
        }

        static string F(float v)
        {
            return v.ToString("0.###", CultureInfo.InvariantCulture);
        }

        static string ColorUtilityHex(Color c)
        {
            Color32 c32 = c;
            return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2") + c32.a.ToString("X2");
        }
    }
}

// Stand-in for UnityEngine: the frame loop (Runtime, stand-in only), Time, Input, Application,
// Debug, attributes, coroutines and yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.EventSystems;

namespace UnityEngine;

/// <summary>Stand-in only: loads the scene (the start methods) and runs frames.</summary>
public static class Runtime
{
    internal static readonly List<GameObject> s_All = new List<GameObject>();
    internal static readonly List<GameObject> s_Roots = new List<GameObject>();
    internal static readonly List<MonoBehaviour> s_StartQueue = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
    internal static readonly List<(MonoBehaviour owner, string method, double due, int frame)> s_Invokes = new List<(MonoBehaviour, string, double, int)>();
    internal static readonly List<(Object obj, double due)> s_Destroys = new List<(Object, double)>();
    internal static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
    internal static readonly Stopwatch s_Clock = Stopwatch.StartNew();
    internal static bool s_Loading, s_InFrame;
    internal static int s_LoadAfter = -1;
    internal static double s_Time, s_Unscaled, s_Due;
    static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

    public static bool QuitRequested { get; internal set; }
    public static IEnumerable<GameObject> Roots => s_Roots.ToArray();

    internal static MethodInfo FindMethod(Type type, string name)
    {
        if (s_Messages.TryGetValue((type, name), out var m)) return m;
        for (var t = type; t != null && m == null; t = t.BaseType)
            m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
        return s_Messages[(type, name)] = m;
    }

    /// Calls a message method if the component has it; exceptions are logged.
    internal static void Send(Object target, string message)
    {
        var m = FindMethod(target.GetType(), message);
        if (m == null) return;
        try
        {
            var r = m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
        }
        catch (Exception ex) { Debug.LogException(ex); }
    }

    public static void Boot() => LoadScene();

    internal static void LoadScene()
    {
        s_Loading = true;
        try
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (a.IsDynamic || a != typeof(Runtime).Assembly && !a.GetReferencedAssemblies().Any(n => n.Name == "UnityEngine")) continue;
                foreach (var t in a.GetTypes())
                    foreach (var m in t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.IsDefined(typeof(RuntimeInitializeOnLoadMethodAttribute), false))
                            try { m.Invoke(null, BindingFlags.DoNotWrapExceptions, null, null, null); }
                            catch (Exception ex) { Debug.LogException(ex); }
            }
        }
        finally { s_Loading = false; }
        foreach (var go in s_All.ToArray())
            foreach (var c in go.m_Components.ToArray()) c.Sync();
    }

    public static void Frame()
    {
        double dt = Time.captureFramerate > 0 ? 1.0 / Time.captureFramerate
            : 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
        if (Time.captureFramerate == 0)
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            s_Due += dt;
            if (s_Due < now - dt) s_Due = now;
            else if (s_Due > now) Thread.Sleep(TimeSpan.FromSeconds(s_Due - now));
        }
        s_Unscaled += dt;
        s_Time += Time.deltaTime = (float)dt * Time.timeScale;
        Time.unscaledDeltaTime = (float)dt;
        Time.frameCount++;
        s_InFrame = true;

        var starts = s_StartQueue.ToArray();
        s_StartQueue.Clear();
        foreach (var b in starts)
            if (!b.m_Started && b.m_Live)
            {
                b.m_Started = true;
                Send(b, "Start");
            }
        RunMessage("Update");
        foreach (var c in s_Coroutines.ToArray())
            if (c.Ready(false)) c.Step();
        foreach (var i in s_Invokes.ToArray())
            if (i.due <= s_Time && i.frame < Time.frameCount && s_Invokes.Remove(i) && i.owner) Send(i.owner, i.method);
        RunMessage("LateUpdate");
        foreach (var c in s_Coroutines.ToArray())
            if (c.Ready(true)) c.Step();
        s_Keys.Clear();
        foreach (var d in s_Destroys.ToArray())
            if (d.due <= s_Time && s_Destroys.Remove(d)) Object.DestroyImmediate(d.obj);
        s_InFrame = false;
        // A scene requested in a frame (or by input before it) loads in the next one, as in Unity.
        if (s_LoadAfter >= 0 && Time.frameCount > s_LoadAfter)
        {
            s_LoadAfter = -1;
            DestroyAll();
            LoadScene();
        }
    }

    static void RunMessage(string message)
    {
        var list = s_All.SelectMany(g => g.m_Components).OfType<MonoBehaviour>()
            .Where(b => b.m_Started && b.m_Live && FindMethod(b.GetType(), message) != null).ToList();
        foreach (var b in list)
            if (b.m_Live) Send(b, message);
    }

    public static void RunFor(float seconds)
    {
        double end = s_Unscaled + seconds - 1e-6;
        while (s_Unscaled < end && !QuitRequested) Frame();
    }

    static void DestroyAll()
    {
        foreach (var go in s_Roots.ToArray()) Object.DestroyImmediate(go);
        s_StartQueue.Clear();
        s_Coroutines.Clear();
        s_Invokes.Clear();
        s_Destroys.Clear();
    }

    public static void Reset()
    {
        DestroyAll();
        s_Keys.Clear();
        s_LoadAfter = -1;
        QuitRequested = false;
        s_Time = s_Unscaled = 0;
        s_Due = s_Clock.Elapsed.TotalSeconds;
        Time.timeScale = 1;
        Time.deltaTime = Time.unscaledDeltaTime = 0;
        Time.captureFramerate = Time.frameCount = 0;
        Application.targetFrameRate = -1;
        PlayerPrefs.Reload();
        EventSystem.current = null;
    }
}

/// <summary>Frame time, advanced by Runtime.Frame.</summary>
public static class Time
{
    public static float time => (float)Runtime.s_Time;
    public static float deltaTime { get; internal set; }
    public static float unscaledDeltaTime { get; internal set; }
    public static float timeScale { get; set; } = 1;
    public static int captureFramerate { get; set; }
    public static int frameCount { get; internal set; }
    public static float realtimeSinceStartup => (float)Runtime.s_Clock.Elapsed.TotalSeconds;
}

public enum KeyCode
{
    None, Backspace, Tab, Return, Escape, Space, Delete,
    Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow, DownArrow, RightArrow, LeftArrow,
    F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt, LeftCommand, RightCommand
}

/// <summary>Keys set by the Player: pressed keys are held and down for one frame.</summary>
public static class Input
{
    public static bool GetKey(KeyCode key) => Runtime.s_Keys.Contains(key);
    public static bool GetKeyDown(KeyCode key) => Runtime.s_Keys.Contains(key);
    public static void Press(params KeyCode[] keys) => Runtime.s_Keys.UnionWith(keys);
}

public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, LinuxPlayer = 13, LinuxEditor = 16 }

[Flags]
public enum HideFlags
{
    None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16,
    DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
}

public enum LogType { Error, Assert, Warning, Log, Exception }

/// <summary>Paths and settings of the program.</summary>
public static class Application
{
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    static string s_DataPath;

    public static string dataPath
    {
        get
        {
            // Unity returns the player's data folder; this stub takes UNITY_DATA_PATH, or else the
            // src folder holding Game.csproj that it finds by walking up from the app's base
            // directory.
            var env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
            if (!string.IsNullOrEmpty(env)) return env.TrimEnd('/');
            if (s_DataPath == null)
                for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null && s_DataPath == null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "src", "Game.csproj"))) s_DataPath = Path.Combine(d.FullName, "src");
            return s_DataPath;
        }
    }
    public static string persistentDataPath
    {
        get
        {
            var p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
            if (string.IsNullOrEmpty(p)) p = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "/.local/share/unity3d/Game";
            p = p.TrimEnd('/');
            Directory.CreateDirectory(p);
            return p;
        }
    }
    public static string streamingAssetsPath => dataPath + "/StreamingAssets";
    /// <summary>
    /// The platform is fixed at LinuxPlayer and isEditor always gives false, while Unity reports
    /// the platform that is actually running.
    /// </summary>
    public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
    public static bool isEditor => false;
    public static bool isPlaying => true;
    public static int targetFrameRate { get; set; } = -1;

    public static void Quit()
    {
        // Unity shuts the player down; here OnApplicationQuit is sent and QuitRequested is raised,
        // which only stops RunFor, so Frame can still be called afterwards.
        foreach (var c in Runtime.s_All.Where(g => g.activeInHierarchy).SelectMany(g => g.m_Components).OfType<MonoBehaviour>().ToArray())
            Runtime.Send(c, "OnApplicationQuit");
        Runtime.QuitRequested = true;
    }

    /// <summary>
    /// A blank texture at the fixed screen size is written as PNG, rather than what was rendered as
    /// in Unity.
    /// </summary>
    public static void CaptureScreenshot(string filename) => File.WriteAllBytes(filename, new Texture2D(Screen.width, Screen.height).EncodeToPNG());

    internal static void RaiseLog(string condition, string stackTrace, LogType type)
    {
        if (logMessageReceived == null) return;
        foreach (LogCallback h in logMessageReceived.GetInvocationList())
            try { h(condition, stackTrace, type); }
            catch (Exception ex) { Console.Error.WriteLine("Exception in logMessageReceived handler: " + ex); }
    }
}

/// <summary>Logs one line to stdout and raises Application.logMessageReceived.</summary>
public static class Debug
{
    static void Write(string prefix, string condition, string stackTrace, LogType type)
    {
        Console.WriteLine(prefix + condition);
        Application.RaiseLog(condition, stackTrace ?? new StackTrace(2, false).ToString(), type);
    }
    static string Text(object message) => message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);

    public static void Log(object message) => Write("", Text(message), null, LogType.Log);
    public static void Log(object message, Object context) => Write("", Text(message), null, LogType.Log);
    public static void LogWarning(object message) => Write("Warning: ", Text(message), null, LogType.Warning);
    public static void LogError(object message) => Write("Error: ", Text(message), null, LogType.Error);
    public static void LogException(Exception exception)
        => Write("Exception: ", exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
    public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(CultureInfo.InvariantCulture, format, args));
}

public sealed class SerializeField : Attribute { }
/// <summary>
/// The header and tooltip texts are dropped, while Unity's attributes keep them in public fields.
/// </summary>
public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
public sealed class ExecuteInEditMode : Attribute { }
public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
public sealed class RangeAttribute : Attribute
{
    public readonly float min, max;
    public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
}
public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }

/// <summary>Base of the values a coroutine may yield to wait.</summary>
public class YieldInstruction { }
public sealed class WaitForSeconds : YieldInstruction
{
    internal readonly float m_Seconds;
    public WaitForSeconds(float seconds) => m_Seconds = seconds;
}
public sealed class WaitForEndOfFrame : YieldInstruction { }
public abstract class CustomYieldInstruction : IEnumerator
{
    public abstract bool keepWaiting { get; }
    public object Current => null;
    public bool MoveNext() => keepWaiting;
    public virtual void Reset() { }
}
public class AsyncOperation : YieldInstruction
{
    /// <summary>
    /// Every operation counts as finished at once, with full progress, while Unity reports its real
    /// state and progress.
    /// </summary>
    public virtual bool isDone => true;
    public virtual float progress => 1;
}

/// <summary>A running coroutine: an enumerator stepped by the frame loop.</summary>
public sealed class Coroutine : YieldInstruction
{
    internal readonly MonoBehaviour m_Owner;
    internal readonly IEnumerator m_Routine;
    internal bool m_Done;
    object m_Wait;
    double m_Until;
    int m_Frame;
    Coroutine m_Waiter;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        m_Owner = owner;
        m_Routine = routine;
    }

    internal bool Ready(bool endOfFrame)
    {
        if (m_Done || (m_Wait is WaitForEndOfFrame) != endOfFrame) return false;
        if (endOfFrame) return true;
        if (m_Wait is Coroutine c) return c.m_Done;
        if (m_Frame >= Time.frameCount) return false;
        if (m_Wait is WaitForSeconds) return Runtime.s_Time >= m_Until;
        if (m_Wait is CustomYieldInstruction y) return !y.keepWaiting;
        if (m_Wait is AsyncOperation op) return op.isDone;
        return true;
    }

    internal void Step()
    {
        bool more;
        try { more = m_Routine.MoveNext(); }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            more = false;
        }
        if (m_Done) return;
        if (!more)
        {
            Stop();
            if (m_Waiter != null && !m_Waiter.m_Done) m_Waiter.Step();
            return;
        }
        m_Wait = m_Routine.Current;
        m_Frame = Time.frameCount;
        if (m_Wait is WaitForSeconds w) m_Until = Runtime.s_Time + w.m_Seconds;
        else if (m_Wait is IEnumerator e && !(m_Wait is CustomYieldInstruction))
            m_Wait = m_Owner.StartCoroutine(e);
        if (m_Wait is Coroutine c)
            c.m_Waiter = this;
    }

    internal void Stop()
    {
        m_Done = true;
        Runtime.s_Coroutines.Remove(this);
    }
}

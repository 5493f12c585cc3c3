// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events): time, input, debug, prefs, resources, screen, Social, attributes, UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now;

        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
    }

    // The host presses a button or key; it is down during the next Step only.
    public static class Input
    {
        internal static readonly HashSet<int> pendingMouse = new HashSet<int>();
        internal static readonly HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static readonly HashSet<int> mouse = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetMouseButtonDown(int button) => mouse.Contains(button);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void BeginFrame()
        {
            mouse.UnionWith(pendingMouse);
            keys.UnionWith(pendingKeys);
            pendingMouse.Clear();
            pendingKeys.Clear();
        }

        internal static void EndFrame() { mouse.Clear(); keys.Clear(); }
        internal static void Clear() { EndFrame(); pendingMouse.Clear(); pendingKeys.Clear(); }
    }

    public enum KeyCode { Escape = 27 }

    public static class Debug
    {
        // Unity's console is the standard error stream here, apart from what the player sees.
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        // Lines show only in the editor's scene view, which does not exist here: nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    // Kept in the file "prefs" in EngineHost.saveFolder, read on first use and written on every
    // SetInt; a key holds one type of value, as in Unity.
    public static class PlayerPrefs
    {
        const string File = "prefs";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs => prefs ?? (prefs = EngineHost.ReadSave(File));

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            EngineHost.WriteSave(File, prefs);
        }

        internal static void Forget() => prefs = null;
    }

    // Assets the host registered with EngineHost.RegisterResource.
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registry = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object => registry.TryGetValue(path, out Object o) ? o as T : null;
    }

    public static class Application
    {
        // File names asked for; no file is written.
        public static readonly List<string> screenshots = new List<string>();

        public static void CaptureScreenshot(string filename) => screenshots.Add(filename);
    }

    // A portrait phone screen.
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
    }

    // The games service: every reported achievement id goes to reported, and the report succeeds.
    public static class Social
    {
        public static readonly List<string> reported = new List<string>();

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            reported.Add(achievementID);
            callback?.Invoke(true);
        }
    }

    // Editor attributes: nothing reads them here.
    public sealed class HideInInspector : Attribute { }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class CreateAssetMenuAttribute : Attribute { }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    // Listeners are called in the order added; Invoke works on a copy, so removing during it is safe.
    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> listeners = new List<Delegate>();

        protected void Add(Delegate call) { if (call != null) listeners.Add(call); }
        protected void Remove(Delegate call) => listeners.RemoveAll(d => d.Equals(call));
        protected Delegate[] Listeners() => listeners.ToArray();
        public void RemoveAllListeners() => listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction call in Listeners()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in Listeners()) call(arg0); }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => Add(call);
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> call in Listeners()) call(arg0, arg1); }
    }
}

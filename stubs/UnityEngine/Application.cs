// Stand-in for the Unity engine's application services: the application, time, input, logging, the editor
// attributes, scenes, audio mixers and the Android bridge. URLs asked to open and quitting are recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        private static string s_PersistentDataPath;
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        /// <summary>Where saves go: set by the host or a test; by default a folder under the system's temp folder.</summary>
        public static string persistentDataPath
        {
            get { return s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "runner-game"); }
            set { s_PersistentDataPath = value; }
        }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// The stub always reports false here, while Unity reports true when the game runs inside
        /// the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static List<string> OpenedURLs { get; } = new List<string>();
        public static List<string> EvaluatedScripts { get; } = new List<string>();
        public static bool HasQuit { get; private set; }

        /// <summary>
        /// The URL is only added to OpenedURLs; Unity hands it to the system browser or the handler
        /// for its scheme.
        /// </summary>
        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        public static void ExternalEval(string script) { EvaluatedScripts.Add(script); }
        /// <summary>
        /// The stub sends OnApplicationQuit to every live script but never ends the process,
        /// whereas a Unity player shuts down after that message.
        /// </summary>
        public static void Quit()
        {
            if (HasQuit) return;
            HasQuit = true;
            foreach (MonoBehaviour mb in Engine.FindAll<MonoBehaviour>()) Engine.CallMessage(mb, "OnApplicationQuit");
        }

        internal static void Reset() { HasQuit = false; OpenedURLs.Clear(); EvaluatedScripts.Clear(); internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork; platform = RuntimePlatform.LinuxPlayer; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This follows unscaledTime, which moves only as frames are advanced, whereas Unity's
        /// value is real wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            unscaledTime += dt;
            time += deltaTime;
            frameCount++;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0f; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
    }

    /// <summary>Input as the host or a test sets it: mouse buttons, touches and the pointer's position.</summary>
    public static class Input
    {
        private static readonly bool[] s_Buttons = new bool[3];
        public static int touchCount { get; set; }
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) { return s_Buttons[button]; }
        public static void SetMouseButton(int button, bool down) { s_Buttons[button] = down; }
        internal static void Reset() { Array.Clear(s_Buttons, 0, s_Buttons.Length); touchCount = 0; }
    }

    public static class Debug
    {
        /// <summary>When set, Log and LogWarning print to standard error; errors always do.</summary>
        public static bool Verbose { get; set; }
        /// <summary>
        /// Log and LogWarning stay silent unless Verbose is set, while Unity writes every log call
        /// to its console and log file.
        /// </summary>
        public static void Log(object message) { if (Verbose) Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    public class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public class CreateAssetMenuAttribute : Attribute { public string fileName; public string menuName; public int order; }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    /// <summary>The Android bridge (a device): it records each call; its state reports are delivered by the host or a test.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public static List<string> Calls { get; } = new List<string>();
        public AndroidJavaObject(string className, params object[] args) { Calls.Add("new " + className); }
        public void Call(string methodName, params object[] args) { Calls.Add(methodName); }
        public T Call<T>(string methodName, params object[] args) { Calls.Add(methodName); return Answer<T>(); }
        public T CallStatic<T>(string methodName, params object[] args) { Calls.Add(methodName); return Answer<T>(); }

        /// <summary>An object asked for is the device's own; a request (bool) is accepted; anything else is the default.</summary>
        private static T Answer<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("instance");
            if (typeof(T) == typeof(bool)) return (T)(object)true;
            return default(T);
        }
        public T GetStatic<T>(string fieldName) { Calls.Add(fieldName); return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>On the next frame: destroys what is not kept across loads, records the scene and raises Engine.SceneLoaded.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName) { return Engine.LoadScene(sceneName); }
        public static void LoadScene(string sceneName) { Engine.LoadScene(sceneName); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> m_Values = new Dictionary<string, float>();
        /// <summary>
        /// The stub accepts any name and always returns true, whereas Unity returns false for a
        /// parameter the mixer does not expose.
        /// </summary>
        public bool SetFloat(string name, float value) { m_Values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return m_Values.TryGetValue(name, out value); }
    }

    public class AudioMixerSnapshot : Object
    {
        public static AudioMixerSnapshot Current { get; private set; }
        /// <summary>
        /// The switch happens at once and timeToReach is ignored, whereas Unity blends toward the
        /// snapshot over that many seconds.
        /// </summary>
        public void TransitionTo(float timeToReach) { Current = this; }
    }
}

namespace UnityEngine.Serialization
{
    public class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

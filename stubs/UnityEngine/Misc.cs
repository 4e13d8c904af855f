// Stand-in for the Unity engine: Time, Debug, Random, Resources and assets, audio, vibration, attributes, Application,
// PlayerPrefs, SceneManager, Screen, Input, GUI and the Android Java bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Time
    {
        internal static float sDelta = Player.FrameTime;
        /// <summary>
        /// A fixed 1/30 s times timeScale, set by Player each frame, unlike Unity, which measures
        /// the time since the last frame.
        /// </summary>
        public static float deltaTime => sDelta;
        public static float time => (float)Engine.sTime;
        public static float timeScale { get; set; } = 1;
    }

    public static class Debug
    {
        static string Str(object m) => m == null ? "Null" : m.ToString();
        public static void Log(object message) => Console.Out.WriteLine(Str(message));
        public static void LogWarning(object message) => Console.Out.WriteLine("Warning: " + Str(message));
        public static void LogError(object message) => Console.Out.WriteLine("Error: " + Str(message));
    }

    public static class Random
    {
        static System.Random sRng = new System.Random();
        public static void InitState(int seed) { sRng = new System.Random(seed); }
        public static int Range(int min, int max) => max > min ? min + sRng.Next(max - min) : min;
        /// <summary>
        /// This never returns max, unlike Unity's float Range, which can return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)sRng.NextDouble() * (max - min);
    }

    public class TextAsset : Object
    {
        internal byte[] mBytes = new byte[0];
        public byte[] bytes => mBytes;
    }

    // Every sprite is 100x100 px at 100 px per unit.
    public sealed class Sprite : Object
    {
        public Rect rect => new Rect(0, 0, 100, 100);
    }

    public sealed class AudioClip : Object { }

    // No speaker: a played clip is printed.
    public sealed class AudioSource : Behaviour
    {
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) => Console.Out.WriteLine("Sound " + clip.name + " volume " + volume);
    }

    // No motor: a vibration is printed.
    public static class Handheld
    {
        public static void Vibrate() => Console.Out.WriteLine("Vibrate");
    }

    public sealed class Mesh : Object { }

    public class ScriptableObject : Object { }


    public static class Resources
    {
        internal static readonly Dictionary<string, GameObject> sPrefabs = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> sBlanks = new Dictionary<string, Object>();
        internal static string Norm(string path) => path.Replace('\\', '/').Trim('/');
        internal static void Reset() { sPrefabs.Clear(); sBlanks.Clear(); }
        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            path = Norm(path);
            if (sPrefabs.TryGetValue(path, out GameObject prefab)) {
                if (type.IsInstanceOfType(prefab)) return prefab;
                if (typeof(Component).IsAssignableFrom(type)) return prefab.GetComponent(type);
            }
            // The text comes from a file on disk under Player.ResourcesRoot whose name without
            // extension matches, not from built assets as in Unity; a missing TextAsset gives
            // null.
            if (type == typeof(Object) || type == typeof(TextAsset)) {
                string full = System.IO.Path.Combine(Player.ResourcesRoot ?? "", path);
                string dir = System.IO.Path.GetDirectoryName(full), file = System.IO.Path.GetFileName(full);
                if (Directory.Exists(dir))
                    foreach (string f in Directory.GetFiles(dir, file + ".*"))
                        if (System.IO.Path.GetFileNameWithoutExtension(f) == file) return new TextAsset { mName = file, mBytes = File.ReadAllBytes(f) };
                if (type == typeof(TextAsset)) return null;
            }
            // Missing art: a blank placeholder named after the path.
            if (type == typeof(Object)) type = typeof(GameObject);
            string key = type.FullName + ":" + path;
            if (sBlanks.TryGetValue(key, out Object blank)) return blank;
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
                GameObject go = new GameObject(name) { mTemplate = true };
                blank = type == typeof(GameObject) ? go : (Object)go.AddComponent(type);
            } else {
                blank = (Object)Activator.CreateInstance(type, true);
                blank.name = name;
            }
            return sBlanks[key] = blank;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        /// <summary>
        /// Always Android and never the editor, whatever machine runs this, unlike Unity, which
        /// reports the real platform.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        /// <summary>
        /// Only Chinese or English comes back, chosen from the current UI culture, where Unity
        /// reports many more languages.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
        public static void Quit() => Player.RequestQuit();
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
    }

    // Kept in the file named by the environment variable UNITY_PLAYERPREFS (default PlayerPrefs.txt).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sPrefs;
        static string FileName => Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") is string s && s != "" ? s : "PlayerPrefs.txt";
        /// <summary>
        /// Read once from a JSON file and kept in memory until Reload, and written only by Save,
        /// which Player also calls on quit.
        /// </summary>
        static Dictionary<string, string> Prefs => sPrefs ??= File.Exists(FileName)
            ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName)) : new Dictionary<string, string>();
        internal static void Reload() { sPrefs = null; }
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void Save()
        {
            File.WriteAllText(FileName, System.Text.Json.JsonSerializer.Serialize(Prefs, new System.Text.Json.JsonSerializerOptions { WriteIndented = true }));
        }
    }

    // A fixed portrait phone screen.
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    // One finger, seen as mouse button 0; set by the player at the start of each frame.
    public static class Input
    {
        internal static Vector3 sPos;
        internal static bool sHeld, sDown, sUp;
        public static Vector3 mousePosition => sPos;
        public static bool GetMouseButtonDown(int button) => button == 0 && sDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && sUp;
    }

    public static class GUI
    {
        internal static string sPending;
        internal static bool sInGUI;
        internal static readonly List<string> sLabels = new List<string>();
        /// <summary>
        /// The rect is ignored: unlike Unity, where a pointer click on it returns true, this
        /// returns true only inside OnGUI for the label named by a pending gui command, and then
        /// clears that command.
        /// </summary>
        public static bool Button(Rect position, string text)
        {
            if (!sInGUI) return false;
            sLabels.Add(text);
            if (text != sPending) return false;
            sPending = null;
            return true;
        }
    }

    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    // A Java class is the C# stand-in class of the same full name in a loaded assembly.
    public class AndroidJavaObject
    {
        internal Type mType;
        internal AndroidJavaObject() { }
        internal static Type FindClass(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
                Type t = a.GetType(name);
                if (t != null) return t;
            }
            throw new AndroidJavaException("java.lang.ClassNotFoundException: " + name);
        }
        public void CallStatic(string name, params object[] args)
        {
            args = args ?? new object[0];
            const BindingFlags f = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;
            MethodInfo m = null;
            foreach (MethodInfo mi in mType.GetMethods(f))
                if (mi.Name == name && mi.GetParameters().Length == args.Length && (m == null || Fits(mi, args))) m = mi;
            if (m == null) throw new AndroidJavaException("java.lang.NoSuchMethodError: no method with name='" + name + "' in class " + mType.FullName);
            try {
                m.Invoke(null, BindingFlags.Default, null, args, CultureInfo.InvariantCulture);
            } catch (TargetInvocationException e) {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
        static bool Fits(MethodInfo m, object[] args)
        {
            ParameterInfo[] p = m.GetParameters();
            for (int i = 0; i < p.Length; i++) if (args[i] != null && !p[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { mType = FindClass(className); }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute { public FormerlySerializedAsAttribute(string oldName) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string mName;
        public string name => mName;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static Scene GetActiveScene() => new Scene { mName = Engine.sSceneName };
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
        internal static void Reset() { activeSceneChanged = null; }
        internal static void RaiseActiveSceneChanged(Scene from, Scene to)
        {
            if (activeSceneChanged == null) return;
            foreach (UnityAction<Scene, Scene> a in activeSceneChanged.GetInvocationList()) {
                try { a(from, to); } catch (Exception e) { Engine.LogException(e); }
            }
        }
    }
}

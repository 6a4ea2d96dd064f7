// Stand-in for the Unity engine (UnityEngine): clock, input, application, scenes, resources and JSON.
// Not Unity's code; written from the game's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>The clock moves by one fixed step a frame, so that runs repeat.</summary>
    public static class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance()
        {
            unscaledDeltaTime = EngineHost.FrameTime;
            deltaTime = EngineHost.FrameTime * scale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
            realtimeSinceStartup += unscaledDeltaTime;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
        }
    }

    /// <summary>Keys and mouse buttons are pressed by the host or a test for the next frame; nothing is pressed otherwise.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> queued = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(),
            held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseQueued = new HashSet<int>(), mouseDown = new HashSet<int>(),
            mouseHeld = new HashSet<int>(), mouseUp = new HashSet<int>();

        /// <summary>Presses a key for the next frame: down on that frame, up on the one after.</summary>
        public static void Press(KeyCode key) { queued.Add(key); }

        public static void PressMouse(int button) { mouseQueued.Add(button); }

        public static Vector3 mousePosition { get; set; }

        internal static void BeginFrame()
        {
            up.Clear(); up.UnionWith(held);
            down.Clear(); down.UnionWith(queued);
            held.Clear(); held.UnionWith(queued);
            queued.Clear();
            mouseUp.Clear(); mouseUp.UnionWith(mouseHeld);
            mouseDown.Clear(); mouseDown.UnionWith(mouseQueued);
            mouseHeld.Clear(); mouseHeld.UnionWith(mouseQueued);
            mouseQueued.Clear();
        }

        internal static void Clear()
        {
            foreach (var s in new[] { queued, down, held, up }) s.Clear();
            foreach (var s in new[] { mouseQueued, mouseDown, mouseHeld, mouseUp }) s.Clear();
        }

        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Count > 0; } }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }
        /// <summary>
        /// Always 0 for any name; Unity throws ArgumentException for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }
        public static float GetAxisRaw(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static string[] GetJoystickNames() { return new string[0]; }
    }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32,
        A = 97, D = 100, E = 101, Q = 113, R = 114, S = 115, W = 119, X = 120, Y = 121,
        Keypad1 = 257, Keypad2 = 258, Keypad3 = 259, Keypad4 = 260, Keypad6 = 262, Keypad7 = 263, Keypad8 = 264, Keypad9 = 265,
        KeypadMinus = 269, KeypadPlus = 270, KeypadEnter = 271,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        F7 = 288, F8 = 289, F11 = 292,
        RightShift = 303, LeftShift = 304, RightControl = 305, LeftControl = 306,
    }

    public enum SystemLanguage { English = 10, Japanese = 22, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        /// <summary>The environment variable that points dataPath elsewhere than the build output.</summary>
        public const string DataPathVariable = "ENGINE_DATA_PATH";

        public static string dataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable(DataPathVariable);
                return string.IsNullOrEmpty(p) ? AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\') : p;
            }
        }

        public static bool isPlaying { get { return true; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "es": return SystemLanguage.Spanish;
                    case "zh":
                        var n = CultureInfo.CurrentUICulture.Name;
                        return n.Contains("Hant") || n.EndsWith("TW") || n.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit() { EngineHost.QuitRequested = true; }
    }

    public enum RuntimeInitializeLoadType { AfterSceneLoad = 0, BeforeSceneLoad = 1, SubsystemRegistration = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
        public RuntimeInitializeOnLoadMethodAttribute() { }
        public RuntimeInitializeOnLoadMethodAttribute(RuntimeInitializeLoadType loadType) { this.loadType = loadType; }
        public RuntimeInitializeLoadType loadType { get; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text { get { return new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'); } }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
        public static ScriptableObject CreateInstance(Type type) { return (ScriptableObject)Activator.CreateInstance(type, true); }
    }

    /// <summary>
    /// Serves the game's shipped Resources folder: text assets and ScriptableObjects (JSON) from files;
    /// art and prefabs, which are not in the repo, as blank placeholders.
    /// </summary>
    public static class Resources
    {
        /// <summary>The environment variable that points at the Resources folder (default: beside the build).</summary>
        public const string PathVariable = "ENGINE_RESOURCES_PATH";

        internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        public static string RootPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable(PathVariable);
                return string.IsNullOrEmpty(p) ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources") : p;
            }
        }

        static string FindFile(string path)
        {
            var full = Path.Combine(RootPath, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var name = Path.GetFileName(full);
            return Directory.GetFiles(dir, name + ".*").OrderBy(f => f).FirstOrDefault()
                ?? (File.Exists(full) ? full : null);
        }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path)
        {
            if (FindFile(path) != null) return Load(path, typeof(TextAsset));
            return path.StartsWith("Prefabs/") ? Load(path, typeof(GameObject)) : null;
        }

        public static Object Load(string path, Type type)
        {
            // A blank object for any path, even one with no file, and a new one on each call.
            // Unity gives null for a missing path.
            if (typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || type == typeof(AudioClip)
                || type == typeof(Material) || type == typeof(Font))
            {
                var art = (Object)Activator.CreateInstance(type, true);
                art.name = Path.GetFileName(path);
                art.isAsset = true;
                return art;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab;
                if (!prefabs.TryGetValue(path, out prefab))
                {
                    prefab = new GameObject(Path.GetFileName(path), false, false);
                    prefab.isAsset = true;
                    prefabs[path] = prefab;
                }
                if (type == typeof(GameObject)) return prefab;
                // Unity's Load gives null when the prefab lacks the component; here one is added
                // to the shared prefab.
                return prefab.GetComponent(type) ?? prefab.AddComponent(type);
            }
            var file = FindFile(path);
            if (file == null) return null;
            var bytes = File.ReadAllBytes(file);
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(new TextAsset("", bytes).text, so);
                so.name = Path.GetFileName(path);
                so.isAsset = true;
                return so;
            }
            if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(Path.GetFileName(path), bytes) { isAsset = true };
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            // Done at once; Unity's request completes on a later frame.
            return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true };
        }

        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
    }

    /// <summary>Unity's JSON rules (public fields and [SerializeField] private fields, no properties), handed on to Newtonsoft.Json.</summary>
    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
                    list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(Cloner.IsSerialized));
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }

        public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        internal static string activeName = "";

        public static Scene GetActiveScene() { return new Scene { name = activeName }; }

        /// <summary>Scenes are not written: a loaded scene brings no objects; the old one's roots go.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            // Done at once; Unity's load completes over later frames.
            var op = new AsyncOperation();
            EngineHost.UnloadScene();
            activeName = sceneName;
            op.isDone = true;
            return op;
        }
    }
}

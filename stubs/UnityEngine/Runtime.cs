// Stand-in for the Unity engine (UnityEngine): Time, Application, Debug, PlayerPrefs, Resources and the device facades.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
    public static class Time {
        internal const float Step = 1f / 30f;
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedTime { get; internal set; }
        public static int frameCount { get; private set; }
        /// <summary>
        /// Each frame adds a fixed 1/30 s, whatever the wall clock or targetFrameRate, and
        /// realtimeSinceStartup follows the same count; Unity measures the real time that has
        /// passed.
        /// </summary>
        internal static void Advance() {
            frameCount++;
            unscaledDeltaTime = Step;
            deltaTime = Step * timeScale;
            time += deltaTime;
            unscaledTime += Step;
            realtimeSinceStartup += Step;
        }
        internal static void Reset() {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = fixedTime = 0f;
            timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0;
        }
    }

    public static class Debug {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
        /// <summary>
        /// Empty in this stub; Unity pauses the editor here.
        /// </summary>
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
    }

    public static class Application {
        static readonly List<(string scene, bool additive, AsyncOperation op)> pending = new List<(string, bool, AsyncOperation)>();
        internal static bool inFrame;
        public static string loadedLevelName { get; internal set; } = "";
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate { get; set; } = 30;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static string dataPath =>
            Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "Assets");
        public static string persistentDataPath => Folder("PersistentData");
        public static string temporaryCachePath => Folder("TemporaryCache");
        public static string streamingAssetsPath => Folder("StreamingAssets");
        static string Folder(string name) {
            string p = Path.Combine(Directory.GetCurrentDirectory(), name);
            Directory.CreateDirectory(p);
            return p;
        }

        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
        public static void Quit() {
            if (Engine.quit) return;
            Engine.Broadcast("OnApplicationQuit", mb => true);
            PlayerPrefs.Save();
            Engine.quit = true;
        }

        public static void LoadLevel(string name) => Load(name, false);
        public static void LoadLevelAdditive(string name) => Load(name, true);
        public static AsyncOperation LoadLevelAsync(string name) => Load(name, false);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => Load(name, true);
        /// <summary>
        /// Outside a frame the scene loads at once, and even an async load is reported done before
        /// it is returned; Unity finishes async loads over later frames.
        /// </summary>
        static AsyncOperation Load(string name, bool additive) {
            var op = new AsyncOperation();
            if (inFrame) pending.Add((name, additive, op));
            else { Engine.LoadScene(name, additive); op.isDone = true; }
            return op;
        }
        // Loads requested during a frame happen at its end.
        internal static void LoadPending() {
            while (pending.Count > 0) {
                var (scene, additive, op) = pending[0];
                pending.RemoveAt(0);
                Engine.LoadScene(scene, additive);
                op.isDone = true;
            }
        }
        internal static void Reset() { pending.Clear(); loadedLevelName = ""; inFrame = false; }
    }

    public static class PlayerPrefs {
        static SortedDictionary<string, string> prefs;
        static string FilePath => Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json");
        /// <summary>
        /// Values live in PlayerPrefs.json in the working folder, each stored with a type letter
        /// and colon before it, so "i:5" holds the int 5; Unity keeps them in platform storage.
        /// </summary>
        static SortedDictionary<string, string> Prefs {
            get {
                if (prefs != null) return prefs;
                prefs = new SortedDictionary<string, string>(StringComparer.Ordinal);
                if (File.Exists(FilePath))
                    foreach (var kv in JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))) prefs[kv.Key] = kv.Value;
                return prefs;
            }
        }
        static string Get(string key, char type) => Prefs.TryGetValue(key, out string v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) => Prefs.Remove(key);
        public static int GetInt(string key, int defaultValue) => int.TryParse(Get(key, 'i'), out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = "i:" + value;
        public static float GetFloat(string key, float defaultValue) =>
            float.TryParse(Get(key, 'f'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Prefs[key] = "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, 's') ?? defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = "s:" + value;
        public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
        internal static void Clear() => prefs = new SortedDictionary<string, string>(StringComparer.Ordinal);
    }

    public static class Resources {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly string[] textExts = { ".txt", ".csv", ".json", ".bytes", ".xml" };

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type) {
            if (type == typeof(Object) || type == typeof(TextAsset)) {
                TextAsset text = TextAsset.Read(Path.Combine(Application.dataPath, "Resources", path), textExts);
                if (text != null || type == typeof(TextAsset)) return text;
            }
            // A path with no file still yields a blank placeholder asset here; Unity's
            // Resources.Load returns null for a missing asset.
            return Placeholder(path, type);
        }
        // The editor-only loader: the path is relative to the project folder (the parent of dataPath).
        public static T LoadAssetAtPath<T>(string path) where T : Object {
            string full = Path.Combine(Path.GetDirectoryName(Application.dataPath), path);
            if (typeof(T) == typeof(TextAsset) || typeof(T) == typeof(Object)) return TextAsset.Read(full, new[] { "" }) as T;
            return File.Exists(full) ? Placeholder(path, typeof(T)) as T : null;
        }
        /// <summary>
        /// Empty in this stub; Unity frees assets that nothing references.
        /// </summary>
        public static void UnloadUnusedAssets() { }

        // A blank asset standing for one that has no file: a GameObject (or a component on one) or a piece of art.
        internal static Object Placeholder(string path, Type type) {
            string name = Path.GetFileName(path.TrimEnd('/'));
            bool prefab = type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
            string key = (prefab ? "prefab" : type.FullName) + "|" + path;
            if (!cache.TryGetValue(key, out Object asset) || asset == null) {
                if (prefab) asset = new GameObject(name, true) { placeholder = true };
                else if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract) {
                    asset = (Object)Activator.CreateInstance(type, true);
                    asset.name = name;
                } else return null;
                cache[key] = asset;
                if (prefab) StandIn.Player.OnPlaceholderLoaded(path, (GameObject)asset);
            }
            return typeof(Component).IsAssignableFrom(type) ? ((GameObject)asset).GetComponent(type) : asset;
        }
    }

    public class TextAsset : Object {
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        internal static TextAsset Read(string pathWithoutExt, string[] exts) {
            foreach (string ext in exts) {
                string p = pathWithoutExt + ext;
                if (!File.Exists(p)) continue;
                byte[] data = File.ReadAllBytes(p);
                return new TextAsset { bytes = data, text = new System.Text.UTF8Encoding(false).GetString(data).TrimStart('\uFEFF'), name = Path.GetFileNameWithoutExtension(p) };
            }
            return null;
        }
    }

    public struct Resolution { public int width, height; }

    /// <summary>
    /// The size, dpi and resolution are fixed, and SetResolution changes nothing.
    /// </summary>
    public static class Screen {
        public static int width => 1280;
        public static int height => 720;
        public static float dpi => 320f;
        public static Resolution currentResolution => new Resolution { width = width, height = height };
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static void SetResolution(int width, int height, bool fullscreen) { }
    }

    public static class SleepTimeout {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo {
        public static string deviceModel => "StandIn Device";
        public static string operatingSystem => "Android OS 4.4.2 / API-19";
        public static string processorType => "ARMv7 VFPv3 NEON";
        public static int processorCount => 4;
        public static int systemMemorySize => 2048;
        public static string graphicsDeviceName => "StandIn GPU";
        public static string graphicsDeviceVersion => "OpenGL ES 2.0";
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public struct Touch {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // Headless: no touches, keys or mouse.
    public static class Input {
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => default;
        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
        public static float GetAxis(string axisName) => 0f;
    }

    public static class Handheld {
        public static void Vibrate() { }
        public static void ClearShaderCache() { }
    }

    public static class QualitySettings {
        public static void SetQualityLevel(int index) { }
    }

    public static class Caching {
        /// <summary>
        /// Reports success without clearing anything.
        /// </summary>
        public static bool CleanCache() => true;
    }

    public static class Gizmos {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public struct LayerMask {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 } };
        // Layers the project defines get the next free numbers, in the order they are first asked for.
        public static int NameToLayer(string layerName) {
            // Unity returns -1 for a name that is not defined, but here the first unknown name
            // gets 8 + 5 - 5 = 8, the next 9, and so on.
            if (!layers.TryGetValue(layerName, out int n)) layers[layerName] = n = 8 + layers.Count - 5;
            return n;
        }
    }
}

// Stand-in for Unity's services: Time, Input, Debug, Application, SystemInfo, PlayerPrefs, Resources and
// assets (TextAsset, Sprite, Texture2D), WWW, SceneManager and the HideInInspector attribute.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always one sixtieth of a second, however much real time has passed, while Unity measures
        /// each frame's actual duration.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get; private set; }
        /// <summary>
        /// Follows the simulated frame clock rather than the wall clock Unity reads, so it does not
        /// advance within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return time; } }
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time = (float)(frameCount / 60.0); }
        internal static void Reset() { frameCount = 0; time = 0; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode { None = 0, Q = 113, R = 114 }

    // Fed by the example or a test; what is fed applies to the next frame.
    public static class Input
    {
        static Vector3 nextMouse;
        static bool nextHeld, held, wasHeld;
        static Touch[] nextTouches, touches = new Touch[0];
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; private set; }
        /// <summary>
        /// Only button 0 is tracked; any other button reads as never pressed, unlike Unity, which
        /// reports the right and middle buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        public static void SetMouse(Vector3 position, bool held) { nextMouse = position; nextHeld = held; }
        public static void SetTouches(params Touch[] t) { nextTouches = t; }
        public static void PressKey(KeyCode key) { nextKeys.Add(key); }

        internal static void BeginFrame()
        {
            wasHeld = held;
            held = nextHeld;
            mousePosition = nextMouse;
            touches = nextTouches ?? new Touch[0];
            nextTouches = null;
            keys = nextKeys;
            nextKeys = new HashSet<KeyCode>();
        }
        internal static void EndFrame() { wasHeld = held; touches = new Touch[0]; keys.Clear(); }
        internal static void Reset()
        {
            nextMouse = Vector3.zero;
            mousePosition = Vector3.zero;
            nextHeld = held = wasHeld = false;
            nextTouches = null;
            touches = new Touch[0];
            nextKeys.Clear();
            keys.Clear();
        }
    }

    public static class Debug
    {
        // Receives every line when set; otherwise lines go to standard error.
        public static Action<string> logHandler;
        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception e) { Write("Exception: " + e); }
        static void Write(string line)
        {
            if (logHandler != null) logHandler(line);
            else Console.Error.WriteLine(line);
        }
    }

    public static class Application
    {
        static string data, persistent;
        public static string dataPath
        {
            get { return data ?? (data = AppContext.BaseDirectory + "Assets"); }
            set { data = value; }
        }
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    persistent = Path.Combine(root == "" ? Path.GetTempPath() : root, "Assembly-CSharp");
                }
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; PlayerPrefs.Reset(); }
        }
        public static void Quit() { Engine.Quit(); }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
                return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
            }
        }
    }

    // Kept as JSON (key -> "i:" or "s:" + value) in persistentDataPath/playerprefs.txt.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        static Dictionary<string, string> D
        {
            get
            {
                if (data == null)
                    data = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return data;
            }
        }
        internal static void Reset() { data = null; }

        static string Get(string key, string kind)
        {
            return D.TryGetValue(key, out string v) && v.StartsWith(kind) ? v.Substring(2) : null;
        }
        /// <summary>
        /// Every set rewrites the whole file at once, while Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, string v) { D[key] = v; Save(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v = Get(key, "i:");
            return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s:") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i:" + value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s:" + value); }
        public static bool HasKey(string key) { return D.ContainsKey(key); }
        public static void DeleteAll() { D.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(D)); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        // Reads the size from a PNG header; the pixels are not kept.
        public bool LoadImage(byte[] data)
        {
            // Only PNG data is accepted; JPEG bytes give false here, though Unity's LoadImage
            // decodes JPG as well.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The rect and pivot are ignored, so the sprite always stands for the whole texture,
            // whereas Unity cuts the sprite from the given rect.
            return new Sprite { texture = texture, name = texture.name };
        }
    }

    // Prefabs the example registered, text assets under dataPath/Resources, and blank art placeholders.
    public static class Resources
    {
        static Dictionary<string, Object> art = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            if (Engine.prefabs.TryGetValue(path, out GameObject prefab))
                return type.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(type);
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Object) || type == typeof(TextAsset))
            {
                string dir = Path.GetDirectoryName(Path.Combine(Application.dataPath, "Resources", path));
                if (Directory.Exists(dir))
                    foreach (string f in Directory.GetFiles(dir, name + ".*"))
                        if (!f.EndsWith(".meta")) return new TextAsset(File.ReadAllText(f)) { name = name };
                // Art lives under Texture/: an untyped load there gives the texture placeholder.
                if (type == typeof(TextAsset) || !path.StartsWith("Texture/")) return null;
                type = typeof(Texture);
            }
            string key = type.Name + ":" + path;
            if (!art.TryGetValue(key, out Object o))
            {
                // A sprite or texture path with no asset behind it still yields a blank 1x1
                // placeholder, cached per type and path, where Unity returns null.
                if (type == typeof(Sprite)) o = new Sprite { texture = new Texture2D(1, 1) { name = name } };
                else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(1, 1);
                else return null;
                o.name = name;
                art[key] = o;
            }
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> list = new List<T>();
            string dir = Path.Combine(Application.dataPath, "Resources", path);
            // Only text files are found; for any type a TextAsset cannot be assigned to, the
            // result is empty, unlike Unity, which loads every asset type under the folder.
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                    if (!f.EndsWith(".meta"))
                        list.Add((T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileNameWithoutExtension(f) });
            }
            return list.ToArray();
        }

        internal static void Reset() { art.Clear(); }
    }

    // A plain path or file:// is read at once; http(s):// is fetched on a background task.
    public class WWW
    {
        static readonly HttpClient http = new HttpClient();
        volatile bool done;
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return done; } }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, byte[] postData)
        {
            this.url = url;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                Task.Run(() => Fetch(postData));
                return;
            }
            try { bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url); }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
            done = true;
        }

        async Task Fetch(byte[] postData)
        {
            try
            {
                HttpResponseMessage r;
                if (postData == null) r = await http.GetAsync(url);
                else
                {
                    ByteArrayContent body = new ByteArrayContent(postData);
                    body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                    r = await http.PostAsync(url, body);
                }
                bytes = await r.Content.ReadAsByteArrayAsync();
                if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { error = e.Message; bytes = new byte[0]; }
            done = true;
        }
    }

    public sealed class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the current frame.
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; }
    }
}

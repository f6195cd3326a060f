// Stand-in for Unity's platform services: Application, Screen, Input, SystemInfo, PlayerPrefs (kept
// in a file in GAME_DATA_DIR), Resources (TextAssets from Resources/ beside the program, blank art
// (of a PNG's size where Resources/ holds one), placeholder prefabs), assets (TextAsset, Sprite,
// Texture2D, AudioClip, Material), AsyncOperation, WWW (reads file:// URLs only; nothing connects
// to a network address) and the Android bridge, which does nothing here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        /// <summary>LinuxPlayer, or the platform that GAME_PLATFORM names (e.g. Android).</summary>
        public static RuntimePlatform platform
        {
            get { RuntimePlatform p; return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_PLATFORM"), out p) ? p : RuntimePlatform.LinuxPlayer; }
        }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This is always English here, where Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string identifier { get { return "com.example.casino"; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate = 30;

        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = "data";
                dir = Path.GetFullPath(dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }

        /// <summary>Ends the game: the host stops after this frame.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "headless-device-0001"; } }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, A = 97, B = 98, C = 99, Home = 278, Mouse0 = 323 }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<int> mouseDown = new HashSet<int>(), mouseHeld = new HashSet<int>(), mouseUp = new HashSet<int>();
        public static Vector3 mousePosition;

        /// <summary>The host: the key is down for the next frame.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        /// <summary>The host: a mouse button goes down (or up) at a screen point for the next frame.</summary>
        public static void SetMouse(int button, bool pressed, Vector3 position)
        {
            mousePosition = position;
            if (pressed) { mouseDown.Add(button); mouseHeld.Add(button); }
            else { mouseUp.Add(button); mouseHeld.Remove(button); }
        }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mouseDown.Contains(button); }
        public static bool GetMouseButton(int button) { return mouseHeld.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return mouseUp.Contains(button); }

        internal static void EndFrame() { down.Clear(); mouseDown.Clear(); mouseUp.Clear(); }
        internal static void Clear() { EndFrame(); mouseHeld.Clear(); mousePosition = Vector3.zero; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        const string FileName = "PlayerPrefs.json";

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, FileName);
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static void SetInt(string key, int value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetFloat(string key, float value) { Values[key] = JsonSerializer.SerializeToElement(value); }
        public static void SetString(string key, string value) { Values[key] = JsonSerializer.SerializeToElement(value ?? ""); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void Save()
        {
            // Prefs reach the file only here. Unity also writes them to disk when the application
            // quits, which Application.Quit in this stub does not do.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonSerializer.Serialize(Values));
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text { get { return content; } }
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(content); } }
        public override string ToString() { return content; }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>Pixels are kept in memory; nothing is drawn.</summary>
    public class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            // The format and mipChain arguments are ignored and every pixel starts white, where
            // Unity builds the texture in that format.
            Resize(width, height);
        }

        public override int width { get; set; }
        public override int height { get; set; }

        public bool Resize(int w, int h)
        {
            width = w; height = h;
            pixels = Enumerable.Repeat(Color.white, w * h).ToArray();
            return true;
        }

        /// <summary>
        /// Out-of-range coordinates are always clamped; for example, GetPixel(-3, 99) on an 8×8
        /// texture reads pixel (0, 7). Unity clamps or repeats according to the texture's wrap
        /// mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }

        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            var block = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
            return block;
        }

        public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
        /// <summary>
        /// This does nothing here, where Unity copies pixels from the active render target into the
        /// texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>A PNG file of the texture's size (its image data is not encoded: nothing is drawn here).</summary>
        public byte[] EncodeToPNG()
        {
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 });
            foreach (int v in new[] { width, height })
                ms.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
            return ms.ToArray();
        }

        internal static Texture2D FromPng(byte[] data)
        {
            if (data.Length < 24 || data[1] != 80 || data[2] != 78 || data[3] != 71) return new Texture2D(8, 8);
            int w = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
            int h = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            return new Texture2D(Math.Max(1, w), Math.Max(1, h));
        }
    }

    public class RenderTexture : Texture { public static RenderTexture active; }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        internal static Sprite Blank(string name)
        {
            return new Sprite { name = name, texture = new Texture2D(8, 8), rect = new Rect(0, 0, 8, 8) };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot (and pixelsPerUnit below) are ignored here, unlike Unity, which uses them
            // to place and scale the sprite.
            return new Sprite { name = texture.name, texture = texture, rect = rect };
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return Create(texture, rect, pivot);
        }
    }

    public sealed class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second here, where Unity gives the clip's real length.
        /// </summary>
        public float length { get { return 1f; } }
    }

    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material() { }
        public Material(Shader shader) { this.shader = shader; }
        /// <summary>
        /// Only color, shader and name are copied, not values set with SetFloat, where Unity copies
        /// all of the source's properties.
        /// </summary>
        public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string key, float value) { floats[key] = value; }
        public float GetFloat(string key) { float v; return floats.TryGetValue(key, out v) ? v : 0f; }
        /// <summary>
        /// Only the _Color key is kept and any other color property is dropped, unlike Unity, which
        /// stores each named color.
        /// </summary>
        public void SetColor(string key, Color value) { if (key == "_Color") color = value; }
    }

    public static class Resources
    {
        static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        /// <summary>Untyped: the text asset when a data file is there, else a placeholder prefab.</summary>
        public static Object Load(string path) { return Load(path, typeof(TextAsset)) ?? Load(path, typeof(GameObject)); }

        public static Object Load(string path, Type type)
        {
            string last = path.Split('/').Last();
            if (type == typeof(TextAsset))
            {
                foreach (string ext in new[] { ".xml", ".json", ".txt", ".bytes" })
                {
                    string file = Path.Combine(Root, path + ext);
                    if (File.Exists(file)) return new TextAsset(File.ReadAllText(file)) { name = last };
                }
                return null;
            }
            // From here on, a Sprite, texture, AudioClip, Material or GameObject is made for any
            // path, even one with no file. Unity's Resources.Load gives null when nothing is at
            // the path.
            if (type == typeof(Sprite)) return Sprite.Blank(last);
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                // Art kept in Resources/ as a PNG has its size, read as a downloaded PNG's is.
                string png = Path.Combine(Root, path + ".png");
                Texture2D texture = File.Exists(png) ? Texture2D.FromPng(File.ReadAllBytes(png)) : new Texture2D(8, 8);
                texture.name = last;
                return texture;
            }
            if (type == typeof(AudioClip)) return new AudioClip { name = last };
            if (type == typeof(Material)) return new Material { name = last };
            if (type == typeof(GameObject) || type == typeof(Object))
                return new GameObject(last, true) { isPlaceholder = true };
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }

    public class AsyncOperation : YieldInstruction
    {
        bool done;
        public bool allowSceneActivation = true;
        public int priority;
        public bool isDone { get { return done; } }
        /// <summary>
        /// A pending operation reports 0.9, as a Unity scene load held back by allowSceneActivation
        /// does. It reports 1 once Finish runs.
        /// </summary>
        public float progress { get { return done ? 1f : 0.9f; } }
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            done = true;
            completed?.Invoke(this);
        }
    }

    /// <summary>Reads file:// URLs; every other URL answers with an error at once (no network here).</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public override bool keepWaiting { get { return false; } }

        public WWW(string url) : this(url, (WWWForm)null) { }

        /// <summary>
        /// The form is ignored and no POST is sent, where Unity's WWW posts its fields to the URL.
        /// </summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            bytes = new byte[0];
            if (url != null && url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                while (path.StartsWith("//")) path = path.Substring(1);
                if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                else error = "Couldn't open file " + path;
            }
            else error = "Cannot connect to destination host";
        }

        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return Texture2D.FromPng(bytes); } }
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string fieldName, string value) { fields[fieldName] = value; }
        public void AddField(string fieldName, int value) { fields[fieldName] = value.ToString(); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { fields[fieldName] = fileName; }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// No file is written here, where Unity saves a PNG of the screen under that name.
        /// </summary>
        public static void CaptureScreenshot(string filename) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawIcon(Vector3 center, string name) { }
        public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
    }

    /// <summary>The Android bridge: there is no Java side here, so the calls do nothing.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { }
        public void Call(string methodName, params object[] args) { }
        public T Call<T>(string methodName, params object[] args) { return default(T); }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public T GetStatic<T>(string fieldName) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

// Namespaces the game imports and takes nothing from (a namespace needs a type to be seen).
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }
namespace UnityEngine.SocialPlatforms { internal static class NamespaceMarker { } }

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName) { Engine.RequestScene(sceneName, null); }
        /// <summary>
        /// The mode is ignored, so an additive load also replaces the current scene, unlike Unity,
        /// which keeps it loaded.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadScene(sceneName); }
        /// <summary>
        /// This is always an error here, where Unity loads the scene with that build index.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) { Debug.LogError("Scene index " + sceneBuildIndex + " is not known"); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            Engine.RequestScene(sceneName, op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return LoadSceneAsync(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = Engine.activeScene }; }

        internal static void RaiseLoaded(string name)
        {
            sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single);
        }
    }
}

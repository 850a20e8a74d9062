// Engine stand-in: time, application, player prefs, logging, screen, input and resources (plain re-implementation of the Unity 5 API the game calls).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float maximumDeltaTime = 1f / 3f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = Math.Min(dt, maximumDeltaTime) * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
            frameCount++;
        }
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public enum SystemLanguage { Chinese, English, Japanese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        public static readonly List<string> openedURLs = new List<string>();

        public static string loadedLevelName { get; internal set; }

        public static string dataPath { get { return AppContext.BaseDirectory; } }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(PlayerLoop.DataPath);
                return PlayerLoop.DataPath;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
                return language == "ja" ? SystemLanguage.Japanese : language == "zh" ? SystemLanguage.Chinese : SystemLanguage.English;
            }
        }

        public static void LoadLevel(string name) { PlayerLoop.LoadLevel(name, new AsyncOperation(false)); }

        public static AsyncOperation LoadLevelAdditiveAsync(string name)
        {
            AsyncOperation operation = new AsyncOperation(true);
            PlayerLoop.LoadLevel(name, operation);
            return operation;
        }

        // No browser here: the URL is recorded and logged.
        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal readonly bool additive;

        internal AsyncOperation(bool additive) { this.additive = additive; }

        public bool isDone { get; private set; }

        public float progress { get { return isDone ? 1f : 0f; } }

        internal void Finish() { isDone = true; }
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        internal ResourceRequest(Object asset) : base(false)
        {
            this.asset = asset;
            Finish();
        }

        public Object asset { get; private set; }
    }

    // Kept in memory; Save (and quitting) writes them to a file under persistentDataPath, read back at the next start.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                    }
                return values;
            }
        }

        // Forgets what is in memory, so that the next read comes from the saved file (a new start of the game).
        public static void Reload() { values = null; }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static void DeleteKey(string key) { Values.Remove(key); }

        public static void DeleteAll() { Values.Clear(); }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            int result;
            return Values.TryGetValue(key, out value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

        public static float GetFloat(string key, float defaultValue)
        {
            string value;
            float result;
            return Values.TryGetValue(key, out value) && float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }

        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }

        public static void DrawLine(Vector3 start, Vector3 end) { }

        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public static class SystemInfo
    {
        public static int maxTextureSize { get { return 4096; } }

        public static bool SupportsTextureFormat(TextureFormat format)
        {
            return format == TextureFormat.RGBA32 || format == TextureFormat.ARGB32 || format == TextureFormat.Alpha8;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; internal set; }
        public Vector2 position { get; internal set; }
        public Vector2 deltaPosition { get; internal set; }
        public int tapCount { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    // Mouse input, driven by the host: Press puts the mouse down at a screen point for one frame, then up at the next.
    public static class Input
    {
        static int pressFrames;
        static bool down, held, up;

        public static Vector3 mousePosition { get; private set; }

        public static Touch[] touches { get { return new Touch[0]; } }

        public static int touchCount { get { return 0; } }

        public static void Press(Vector2 screenPosition)
        {
            mousePosition = screenPosition;
            pressFrames = 2;
        }

        internal static void BeginFrame()
        {
            down = pressFrames == 2;
            up = pressFrames == 1;
            held = pressFrames == 2;
            if (pressFrames > 0) pressFrames--;
        }

        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }

        public static bool GetMouseButton(int button) { return button == 0 && held; }

        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

        public static float GetAxis(string axisName) { return 0f; }
    }

    public class TextAsset : Object
    {
        public TextAsset() { }

        internal TextAsset(byte[] bytes) { this.bytes = bytes; }

        public byte[] bytes { get; private set; }

        public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
    }

    // Reads the files under PlayerLoop.ResourcesPath (002_Assets/Resources); where no file stands, hands out a blank asset.
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string FileFor(string path)
        {
            string full = Path.Combine(PlayerLoop.ResourcesPath, path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(full);
            return Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            Object asset;
            if (loaded.TryGetValue(key, out asset) && asset) return asset;
            string file = FileFor(path);
            if (file != null && file.EndsWith(".prefab") && (type == typeof(GameObject) || type == typeof(Object) || typeof(Component).IsAssignableFrom(type)))
                asset = Cloner.Prefab(file, type == typeof(Object) ? typeof(GameObject) : type, Path.GetFileName(path));
            else if (file != null && (type == typeof(Object) || type == typeof(TextAsset)))
                asset = new TextAsset(File.ReadAllBytes(file));
            else if (file == null && type == typeof(TextAsset))
                return null;
            else
                asset = Cloner.Blank(type, Path.GetFileName(path.TrimEnd('/')));
            if (asset == null) return null;
            asset.name = Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
            return loaded[key] = asset;
        }

        public static Object[] LoadAll(string path) { return LoadAll<Object>(path); }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(PlayerLoop.ResourcesPath, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta"))
                .Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), typeof(T)) as T)
                .Where(a => a != null).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object { return new ResourceRequest(Load<T>(path)); }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation(false);
            operation.Finish();
            return operation;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (GameObject go in PlayerLoop.SceneObjects())
            {
                if (go is T) found.Add(go as T);
                foreach (Component c in go.components)
                    if (c is T) found.Add(c as T);
            }
            foreach (Object asset in loaded.Values)
                if (asset is T && !found.Contains((T)asset)) found.Add((T)asset);
            return found.ToArray();
        }
    }
}

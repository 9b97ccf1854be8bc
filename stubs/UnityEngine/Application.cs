// Stand-in for the Unity engine's Time, Application, Screen, Debug, PlayerPrefs, Resources, QualitySettings and
// Caching (UnityEngine). Game time is advanced by the PlayerLoop; PlayerPrefs live in a file in the data folder.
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
        private static bool _inFixedStep;
        private static float _time, _fixedTime, _deltaTime;

        public static float time { get { return _inFixedStep ? _fixedTime : _time; } }
        public static float deltaTime { get { return _inFixedStep ? fixedDeltaTime : _deltaTime; } }
        public static float fixedTime { get { return _fixedTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; private set; }
        public static float unscaledDeltaTime { get; private set; }

        internal static void BeginFrame(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            realtimeSinceStartup += realDelta;
            _deltaTime = realDelta * timeScale;
            _time += _deltaTime;
        }
        internal static void BeginFixedStep() { _fixedTime += fixedDeltaTime; _inFixedStep = true; }
        internal static void EndFixedStep() { _inFixedStep = false; }
        internal static void Reset()
        {
            _time = _fixedTime = _deltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        private static string _dataPath;
        internal static LogCallback logCallback;

        /// <summary>The folder of PlayerPrefs and of the game's files: the setting GAME_DATA, else ./gamedata.</summary>
        public static string persistentDataPath
        {
            get { return _dataPath ?? (_dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_DATA") ?? "gamedata")); }
            set { _dataPath = value; PlayerPrefs.Reload(); }
        }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/'); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }
        public static bool isEditor { get { return false; } }
        public static int targetFrameRate { get; set; } = 60;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs the address in this stub; Unity opens it in the browser.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
        public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
        /// <summary>
        /// Only logs the index in this stub; Unity loads the scene.
        /// </summary>
        public static void LoadLevel(int index) { Debug.Log("LoadLevel " + index + " (one scene only here)"); }
        public static AsyncOperation LoadLevelAsync(int index) { return new LevelLoad(index); }
    }

    /// <summary>
    /// Returns a fixed 132 in this stub, unlike Unity, which reports the device's screen density.
    /// </summary>
    public static class Screen
    {
        public static int width { get; set; } = 1024;
        public static int height { get; set; } = 768;
        public static float dpi { get { return 132f; } }
    }

    public static class Debug
    {
        /// <summary>Where the log goes; the host points it at a file or the console.</summary>
        public static TextWriter output = TextWriter.Null;
        public static readonly List<Exception> exceptions = new List<Exception>();

        private static void Write(LogType type, object message, string stack)
        {
            string text = message == null ? "Null" : message.ToString();
            output.WriteLine(type == LogType.Log ? text : type + ": " + text);
            output.Flush();
            Application.logCallback?.Invoke(text, stack ?? "", type);
        }
        public static void Log(object message) { Write(LogType.Log, message, null); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message, null); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Write(LogType.Error, message, null); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e)
        {
            exceptions.Add(e);
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace);
            output.WriteLine(e.StackTrace);
        }
        /// <summary>
        /// Only logs in this stub; Unity pauses the editor.
        /// </summary>
        public static void Break() { Log("Debug.Break"); }
        public static void DrawLine(Vector3 a, Vector3 b) { }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> _values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        // One line a key: key TAB type TAB value (escaped).
        private static Dictionary<string, string> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0)
                            {
                                _values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
                            }
                        }
                    }
                }
                return _values;
            }
        }
        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                {
                    sb.Append(s[i]);
                }
            }
            return sb.ToString();
        }

        internal static void Reload() { _values = null; }

        private static string Get(string key, char type)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.Length > 1 && v[0] == type ? v.Substring(2) : null;
        }
        private static void Set(string key, char type, string value)
        {
            Values[key] = type + ":" + value;
            Save();
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { string v = Get(key, 'f'); return v == null ? defaultValue : float.Parse(v, CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture)); }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, 's') ?? defaultValue; }
        public static void SetString(string key, string value) { Set(key, 's', value ?? ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        // Written at each change, so that a value survives the process as it survives a quit on a device.
        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, Values.Select(p => Escape(p.Key) + "\t" + Escape(p.Value)));
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] _bytes;
        public TextAsset(byte[] bytes) { _bytes = bytes; }
        public byte[] bytes { get { return _bytes; } }
        public string text { get { return Encoding.UTF8.GetString(_bytes); } }
    }

    public static class Resources
    {
        /// <summary>The Resources folder beside the program (src/Resources is copied there).</summary>
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) { return Load(path, typeof(TextAsset)); }
        /// <summary>
        /// Gives only TextAsset in this stub, and null for any other type, unlike Unity, which
        /// loads any asset type.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.GetDirectoryName(Path.Combine(folder, path));
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir))
            {
                return null;
            }
            string file = Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileName(f) == name || Path.GetFileNameWithoutExtension(f) == name);
            if (file == null || !type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            return new TextAsset(File.ReadAllBytes(file)) { name = name };
        }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    public class AsyncOperation : CustomYieldInstruction
    {
        public virtual bool isDone { get { return true; } }
        public virtual float progress { get { return isDone ? 1f : 0f; } }
        public virtual bool allowSceneActivation { get; set; } = true;
        public override bool keepWaiting { get { return !isDone; } }
    }

    // A level's load: with one scene only here, the level is loaded at once (held at 0.9, as Unity holds a load that may
    // not activate yet) and its activation is logged once allowed.
    internal sealed class LevelLoad : AsyncOperation
    {
        private readonly int _index;
        private bool _activated;

        internal LevelLoad(int index) { _index = index; }
        public override bool isDone { get { return Activate(); } }
        public override float progress { get { return Activate() ? 1f : 0.9f; } }
        public override bool allowSceneActivation
        {
            get { return base.allowSceneActivation; }
            set { base.allowSceneActivation = value; Activate(); }
        }

        private bool Activate()
        {
            if (allowSceneActivation && !_activated)
            {
                _activated = true;
                Debug.Log("LoadLevel " + _index + " (one scene only here)");
            }
            return _activated;
        }
    }

    public static class QualitySettings
    {
        public static int currentLevel { get; private set; }
        /// <summary>
        /// Only stores the index in this stub; Unity also applies that level's settings.
        /// </summary>
        public static void SetQualityLevel(int index) { currentLevel = index; }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        public static bool CleanCache() { return WWW.CleanCache(); }
    }
}

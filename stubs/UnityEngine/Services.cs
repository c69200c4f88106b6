/*
 * Stand-in for Unity's static services, run headless: Time (advanced by the Runtime's frames),
 * Input (keys pressed by the host), Application, Debug (to standard output), PlayerPrefs (kept in
 * a JSON file), scene loading, and the inspector attributes (no behaviour).
 */
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Counts from when this class is first initialized, so realtimeSinceStartup here can start
        /// later than Unity's, which counts from the start of the player.
        /// </summary>
        private static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
        private static float s_levelLoadTime;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        public static float timeSinceLevelLoad
        {
            get { return time - s_levelLoadTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return (float)s_clock.Elapsed.TotalSeconds; }
        }

        internal static void Advance(float p_step)
        {
            frameCount++;
            unscaledDeltaTime = p_step;
            unscaledTime += p_step;
            deltaTime = p_step * timeScale;
            time += deltaTime;
        }

        internal static void LevelLoaded()
        {
            s_levelLoadTime = time;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = s_levelLoadTime = 0f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_up = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_queuedDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_queuedUp = new HashSet<KeyCode>();

        /// <summary>
        /// Settable, and zero until a host sets it, unlike Unity, where it is read-only and comes
        /// from the device.
        /// </summary>
        public static Vector3 acceleration { get; set; }

        /// <summary>The host presses a key: it goes down at the next frame and stays held until Release.</summary>
        public static void Hold(KeyCode p_key)
        {
            s_queuedDown.Add(p_key);
        }

        public static void Release(KeyCode p_key)
        {
            s_queuedUp.Add(p_key);
        }

        internal static void BeginFrame()
        {
            foreach (KeyCode key in s_queuedDown)
            {
                if (s_held.Add(key))
                {
                    s_down.Add(key);
                }
            }
            s_queuedDown.Clear();
        }

        internal static void EndFrame()
        {
            s_down.Clear();
            s_up.Clear();
            foreach (KeyCode key in s_queuedUp)
            {
                if (s_held.Remove(key))
                {
                    s_up.Add(key);
                }
            }
            s_queuedUp.Clear();
        }

        internal static void Reset()
        {
            s_held.Clear();
            s_down.Clear();
            s_up.Clear();
            s_queuedDown.Clear();
            s_queuedUp.Clear();
            acceleration = Vector3.zero;
        }

        public static bool GetKey(KeyCode p_key)
        {
            return s_held.Contains(p_key);
        }

        public static bool GetKeyDown(KeyCode p_key)
        {
            return s_down.Contains(p_key);
        }

        public static bool GetKeyUp(KeyCode p_key)
        {
            return s_up.Contains(p_key);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
        LeftShift = 304, RightShift = 303, LeftControl = 306, RightControl = 305
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian,
        Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public enum RuntimePlatform
    {
        LinuxPlayer = 13, Android = 11, IPhonePlayer = 8, WindowsPlayer = 2
    }

    public static class Application
    {
        private static string s_dataPath;

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static RuntimePlatform platform
        {
            // Always LinuxPlayer, whatever system the host runs on, unlike Unity, which reports
            // the platform it is running on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        /// <summary>The language the host reports; set from the GAME_LANGUAGE environment variable, English when unset.</summary>
        public static SystemLanguage systemLanguage { get; set; } = ReadLanguage();

        public static int targetFrameRate { get; set; } = -1;

        public static string loadedLevelName
        {
            get { return Runtime.LoadedScene; }
        }

        public static int loadedLevel
        {
            get { return Runtime.LoadedSceneIndex; }
        }

        /// <summary>Where saved data lives: the GAME_SAVE_DIR environment variable, else ./save.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    s_dataPath = Path.GetFullPath(Environment.GetEnvironmentVariable("GAME_SAVE_DIR") ?? "save");
                }
                Directory.CreateDirectory(s_dataPath);
                return s_dataPath;
            }
            // A setter that Unity's read-only persistentDataPath does not have; a folder set here
            // is still created on the next read, and setting null falls back to GAME_SAVE_DIR or
            // ./save.
            set { s_dataPath = value; }
        }

        public static void LoadLevel(int p_index)
        {
            Runtime.RequestScene(p_index);
        }

        public static void LoadLevel(string p_name)
        {
            Runtime.RequestScene(p_name);
        }

        public static void Quit()
        {
            Runtime.Quit();
        }

        private static SystemLanguage ReadLanguage()
        {
            SystemLanguage language;
            return Enum.TryParse(Environment.GetEnvironmentVariable("GAME_LANGUAGE"), true, out language) ? language : SystemLanguage.English;
        }
    }

    public enum LogType
    {
        Error, Assert, Warning, Log, Exception
    }

    public static class Debug
    {
        /// <summary>Every line logged, for hosts and tests that read the log.</summary>
        public static event Action<LogType, string> OnLog;

        private static void Write(LogType p_type, object p_message)
        {
            string text = p_message == null ? "Null" : p_message.ToString();
            Console.Out.WriteLine(p_type == LogType.Log ? text : p_type + ": " + text);
            if (OnLog != null)
            {
                OnLog(p_type, text);
            }
        }

        public static void Log(object p_message)
        {
            Write(LogType.Log, p_message);
        }

        /// <summary>
        /// The context is ignored here, as in the overloads below; Unity uses it to select the
        /// object in the editor.
        /// </summary>
        public static void Log(object p_message, Object p_context)
        {
            Write(LogType.Log, p_message);
        }

        public static void LogFormat(string p_format, params object[] p_args)
        {
            Write(LogType.Log, string.Format(p_format, p_args));
        }

        public static void LogWarning(object p_message)
        {
            Write(LogType.Warning, p_message);
        }

        public static void LogWarning(object p_message, Object p_context)
        {
            Write(LogType.Warning, p_message);
        }

        public static void LogError(object p_message)
        {
            Write(LogType.Error, p_message);
        }

        public static void LogError(object p_message, Object p_context)
        {
            Write(LogType.Error, p_message);
        }

        public static void LogException(Exception p_exception)
        {
            Write(LogType.Exception, p_exception);
        }

        public static void Assert(bool p_condition)
        {
            if (!p_condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }
    }

    /// <summary>Keys kept in a JSON file in Application.persistentDataPath, written through on Save.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                    {
                        JsonData data = JsonMapper.ToObject(File.ReadAllText(FilePath));
                        foreach (string key in data.Keys)
                        {
                            s_values[key] = (string)data[key];
                        }
                    }
                }
                return s_values;
            }
        }

        /// <summary>Forgets the values in memory, so the next read comes from the file (a new process).</summary>
        public static void Reload()
        {
            s_values = null;
        }

        public static bool HasKey(string p_key)
        {
            return Values.ContainsKey(p_key);
        }

        public static string GetString(string p_key)
        {
            return GetString(p_key, "");
        }

        public static string GetString(string p_key, string p_default)
        {
            string value;
            return Values.TryGetValue(p_key, out value) ? value : p_default;
        }

        public static void SetString(string p_key, string p_value)
        {
            Values[p_key] = p_value;
        }

        /// <summary>
        /// Values are all kept as strings, so a key set with SetString to "5" reads back here as 5,
        /// where Unity keeps int and string entries apart and would give p_default.
        /// </summary>
        public static int GetInt(string p_key, int p_default = 0)
        {
            int value;
            return int.TryParse(GetString(p_key, null), out value) ? value : p_default;
        }

        public static void SetInt(string p_key, int p_value)
        {
            SetString(p_key, p_value.ToString());
        }

        public static void DeleteKey(string p_key)
        {
            Values.Remove(p_key);
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonMapper.ToJson(Values));
        }
    }

    // Inspector attributes: data for the editor, no behaviour at run time.
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public abstract class PropertyAttribute : Attribute
    {
    }

    public sealed class HeaderAttribute : PropertyAttribute
    {
        public HeaderAttribute(string p_header)
        {
        }
    }

    public sealed class SpaceAttribute : PropertyAttribute
    {
        public SpaceAttribute()
        {
        }

        public SpaceAttribute(float p_height)
        {
        }
    }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float p_min, float p_max)
        {
        }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string p_tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        /// <summary>
        /// No constructor here takes three types, unlike Unity's RequireComponent, so m_Type2 is
        /// never set by these constructors.
        /// </summary>
        public Type m_Type2;

        public RequireComponent(Type p_type)
        {
            m_Type0 = p_type;
        }

        public RequireComponent(Type p_type0, Type p_type1)
        {
            m_Type0 = p_type0;
            m_Type1 = p_type1;
        }
    }

    public class TextAsset : Object
    {
        private readonly string m_text;

        public TextAsset(string p_text)
        {
            m_text = p_text;
        }

        public string text
        {
            get { return m_text; }
        }

        public byte[] bytes
        {
            // Encodes the text as UTF-8 on each read, where Unity gives the asset's raw file
            // bytes.
            get { return System.Text.Encoding.UTF8.GetBytes(m_text); }
        }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string p_oldName)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string p_name)
        {
            Runtime.RequestScene(p_name);
        }

        public static void LoadScene(int p_index)
        {
            Runtime.RequestScene(p_index);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off, On, TwoSided, ShadowsOnly
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool p_condition)
        {
            Debug.Assert(p_condition);
        }
    }
}

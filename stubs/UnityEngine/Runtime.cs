// Stand-in for the Unity engine's static services: time, input fed by the start program, application and scene
// loading, screen, log, player preferences kept in a file, coroutine yields and the immediate-mode GUI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly Stack<System.Collections.IEnumerator> stack = new Stack<System.Collections.IEnumerator>();
        internal MonoBehaviour owner;
        internal bool done;
        internal Coroutine waitFor;
        internal float waitUntil;
        internal int resumeFrame;
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1f;

        /// <summary>
        /// Returns the frame's deltaTime unchanged, while Unity gives a smoothed value.
        /// </summary>
        public static float smoothDeltaTime
        {
            get { return deltaTime; }
        }

        /// <summary>
        /// Advances only once a frame in this stub, while Unity's value is real time read at the
        /// moment of the call.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return unscaledTime; }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
    }

    /// <summary>Mouse and keys as the start program sets them for the coming frame; touches are the device's and stay empty.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool buttonDown, buttonHeld, buttonUp, escapeUp;

        /// <summary>
        /// This stub reports only button 0, for this and the two methods below; Unity also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && buttonDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && buttonHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && buttonUp;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return key == KeyCode.Escape && escapeUp;
        }

        public static int touchCount
        {
            get { return 0; }
        }

        public static Touch[] touches
        {
            get { return new Touch[0]; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void EndFrame()
        {
            buttonDown = buttonUp = escapeUp = false;
        }
    }

    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum SystemLanguage
    {
        English,
        Unknown
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
        public static int sleepTimeout;
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub, while Unity gives true only inside the editor.
        /// </summary>
        public static bool isEditor
        {
            get { return true; }
        }

        /// <summary>
        /// Always English in this stub, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get { return SystemLanguage.English; }
        }

        public static int loadedLevel
        {
            get { return Engine.loadedLevel; }
        }

        public static string loadedLevelName
        {
            get { return Engine.SceneName(Engine.loadedLevel); }
        }

        public static void LoadLevel(int index)
        {
            Engine.pendingLevel = index;
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            Console.WriteLine("Application.Quit");
            Engine.quit = true;
        }

        /// <summary>
        /// Only prints the address, while Unity opens it in the system's browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR " + message);
        }
    }

    /// <summary>Ints and strings kept in a text file (one "key TAB i|s TAB value" a line) at the path the start program or a test sets.</summary>
    public static class PlayerPrefs
    {
        internal static string path = "playerprefs.txt";
        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(path))
                        foreach (string line in File.ReadAllLines(path))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3)
                                values[parts[0]] = parts[1] == "i" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture) : Uri.UnescapeDataString(parts[2]);
                        }
                }
                return values;
            }
        }

        /// <summary>Points the preferences at another file; what was read from the old one is dropped.</summary>
        internal static void Use(string file)
        {
            path = file;
            values = null;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (var pair in Values)
                lines.Add(pair.Key + "\t" + (pair.Value is int i ? "i\t" + i.ToString(CultureInfo.InvariantCulture) : "s\t" + Uri.EscapeDataString((string)pair.Value)));
            File.WriteAllLines(path, lines);
        }
    }

    /// <summary>Immediate-mode GUI: what OnGUI lays out is kept for the frame, so the start program or a test can read it and press a button.</summary>
    public static class GUILayout
    {
        internal static readonly List<string> shown = new List<string>();
        internal static string pressed;

        public static void Label(string text)
        {
            shown.Add(text);
        }

        public static bool Button(string text)
        {
            shown.Add("[" + text + "]");
            return pressed == text;
        }

        /// <summary>
        /// The body is empty in this stub, so nothing is laid out in a row as in Unity.
        /// </summary>
        public static void BeginHorizontal()
        {
        }

        public static void EndHorizontal()
        {
        }
    }
}

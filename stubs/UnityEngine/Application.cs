// Stand-in for UnityEngine's Application, SystemInfo, PlayerPrefs, Debug, Screen and QualitySettings (engine; a console device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Application
    {
        // The folder named by PERSISTENT_DATA_PATH, else one under the user's local application data; made if missing.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DungeonGame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // The product version the build file (Directory.Build.props) sets.
        public static string version
        {
            get
            {
                Assembly assembly = typeof(Application).Assembly;
                string v = assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? assembly.GetName().Version.ToString();
                int plus = v.IndexOf('+');
                return plus >= 0 ? v.Substring(0, plus) : v;
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        // Nothing is fetched: the address is printed.
        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("[URL] " + url);
        }

        public static void Quit()
        {
            Console.Out.WriteLine("[Quit]");
            EngineLoop.QuitRequested = true;
        }
    }

    public static class SystemInfo
    {
        // Stable for the machine: a hash of its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    // Kept in PlayerPrefs.json in persistentDataPath, written on each change, so they last from run to run.
    public static class PlayerPrefs
    {
        static Dictionary<string, int> s_Ints;
        static string s_File;

        static Dictionary<string, int> Ints
        {
            get
            {
                if (s_Ints == null)
                {
                    s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                    s_Ints = File.Exists(s_File)
                        ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(s_File)) ?? new Dictionary<string, int>()
                        : new Dictionary<string, int>();
                }
                return s_Ints;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            Save();
        }

        public static void Save()
        {
            File.WriteAllText(s_File ?? Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"), JsonConvert.SerializeObject(Ints, Formatting.Indented));
        }

        // The next access reads the file in the current persistentDataPath.
        internal static void Reset()
        {
            s_Ints = null;
            s_File = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine("[Log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[Warning] " + message);
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            Console.Out.WriteLine("[Warning] " + string.Format(format, args));
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }

        // The exception and the game's stack frames (the engine's reflection frames left out).
        public static void LogException(Exception exception)
        {
            StringBuilder text = new StringBuilder("[Error] " + exception.GetType().Name + ": " + exception.Message);
            foreach (string frame in (exception.StackTrace ?? string.Empty).Split('\n'))
            {
                string line = frame.TrimEnd('\r');
                if (line.Length > 0 && !line.Contains(" System.Reflection.") && !line.Contains("InvokeStub_") && !line.Contains(" UnityEngine.EngineLoop."))
                {
                    text.Append('\n').Append(line);
                }
            }
            Console.Out.WriteLine(text.ToString());
        }

        // Nothing is drawn.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1920 by 1080 and 160 dpi unless set internally. Unity reports the
        /// real window and display.
        /// </summary>
        public static int width { get; internal set; } = 1920;

        public static int height { get; internal set; } = 1080;

        public static float dpi { get; internal set; } = 160f;
    }

    public static class QualitySettings
    {
        internal const int DefaultLevel = 5;
        internal static int s_Level = DefaultLevel;

        public static int GetQualityLevel()
        {
            return s_Level;
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            // The index is stored as given, nothing is applied, and applyExpensiveChanges has no
            // effect. Unity applies the settings of that quality level.
            s_Level = index;
        }
    }
}

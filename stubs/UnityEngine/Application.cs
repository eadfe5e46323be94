// Stand-in for the Unity engine: Application (platform, language, data folder, Quit) and Debug.Log.
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// The running player. Host settings come from the environment: UNITY_PLATFORM names a
    /// RuntimePlatform (Android when unset), LANG gives the system language and
    /// UNITY_PERSISTENT_DATA_PATH the data folder (else ~/.local/share/unity-standin).
    /// </summary>
    public static class Application
    {
        public static bool isEditor => false;

        public static RuntimePlatform platform
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("UNITY_PLATFORM");
                return Enum.TryParse(name, true, out RuntimePlatform p) && Enum.IsDefined(p) ? p : RuntimePlatform.Android;
            }
        }

        /// <summary>
        /// From LANG (such as "es_ES.UTF-8"): en, es, pt, ru, ja, zh_CN, de, fr; anything else is Unknown.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                int cut = lang.IndexOfAny(new[] { '.', '@' });
                if (cut >= 0) lang = lang.Substring(0, cut);
                switch (lang.Length >= 2 ? lang.Substring(0, 2).ToLowerInvariant() : "")
                {
                    case "en": return SystemLanguage.English;
                    case "es": return SystemLanguage.Spanish;
                    case "pt": return SystemLanguage.Portuguese;
                    case "ru": return SystemLanguage.Russian;
                    case "ja": return SystemLanguage.Japanese;
                    case "de": return SystemLanguage.German;
                    case "fr": return SystemLanguage.French;
                    case "zh":
                        string region = lang.Length > 3 ? lang.Substring(3).ToUpperInvariant() : "";
                        return region == "CN" || region == "SG" ? SystemLanguage.ChineseSimplified
                            : region == "" ? SystemLanguage.Chinese : SystemLanguage.ChineseTraditional;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>A folder that keeps its files between runs; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "unity-standin");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Ends the player: the prefs are written, as Unity does on quit, and the loop stops.</summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineLoop.quitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>Prints the message on its own line.</summary>
        public static void Log(object message)
        {
            Console.Out.WriteLine(message == null ? "Null" : message.ToString());
        }
    }
}

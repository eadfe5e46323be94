// Stand-in for the Unity engine: PlayerPrefs, small key/value settings kept between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Settings in memory, written to playerprefs.json under Application.persistentDataPath by
    /// Save (and on Application.Quit). Changes not saved are lost when the host clears memory.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "playerprefs.json";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, string>();
                    string file = Path.Combine(Application.persistentDataPath, FileName);
                    try
                    {
                        if (File.Exists(file))
                        {
                            prefs = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? prefs;
                        }
                    }
                    catch (Exception e) when (e is JsonException || e is IOException || e is UnauthorizedAccessException)
                    {
                    }
                }
                return prefs;
            }
        }

        public static void SetString(string key, string value) { Prefs[key] = value ?? ""; }

        public static string GetString(string key, string defaultValue = "")
        {
            return Prefs.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteAll() { Prefs.Clear(); }

        /// <summary>Writes every pref to the file; as in Unity, a file that cannot be written throws nothing.</summary>
        public static void Save()
        {
            string file = Path.Combine(Application.persistentDataPath, FileName);
            try
            {
                File.WriteAllText(file, JsonSerializer.Serialize(Prefs, new JsonSerializerOptions { WriteIndented = true }));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
        }

        /// <summary>Host only: forgets the prefs in memory; the next call reads the file again.</summary>
        public static void ClearMemory() { prefs = null; }
    }
}

// Stand-in for UnityEngine.Resources, TextAsset and PlayerPrefs (the Unity engine is not here). Resources.Load
// reads Resources/<name>.txt next to the running program; PlayerPrefs keeps its values in a file in
// Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; private set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            if (!File.Exists(file))
                return null;
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static class PlayerPrefs
    {
        const string k_fileName = "PlayerPrefs.json";

        static Dictionary<string, object> s_values;
        static string s_file;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, k_fileName);
                if (s_values == null || s_file != file)
                {
                    s_file = file;
                    s_values = File.Exists(file)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file))
                        : new Dictionary<string, object>();
                }
                return s_values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && (v is long || v is int) ? Convert.ToInt32(v) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = (long)value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        /// <summary>Writes the values to the data folder, as the player does on Save and on quit.</summary>
        public static void Save()
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, k_fileName), JsonConvert.SerializeObject(Values));
        }

        /// <summary>Forgets what was not saved: the next read comes from the file.</summary>
        internal static void Reload()
        {
            s_values = null;
        }
    }
}

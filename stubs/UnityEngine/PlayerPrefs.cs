// Stand-in for UnityEngine.PlayerPrefs: values kept in a file (PlayerPrefs.FilePath, host-facing;
// "PlayerPrefs.txt" in the working folder by default), read on first use and written by Save.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        public static string FilePath = "PlayerPrefs.txt";

        static Dictionary<string, object> values;

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split(new[] { '\t' }, 3);
                            if (parts.Length == 3)
                            {
                                values[parts[1]] = parts[0] == "int" ? (object)int.Parse(parts[2], CultureInfo.InvariantCulture)
                                    : parts[0] == "float" ? (object)float.Parse(parts[2], CultureInfo.InvariantCulture) : parts[2];
                            }
                        }
                    }
                }
                return values;
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void DeleteAll()
        {
            Values.Clear();
        }

        /// <summary>
        /// Writes only when called, whereas Unity also saves PlayerPrefs automatically when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                lines.Add(type + "\t" + pair.Key + "\t" + string.Format(CultureInfo.InvariantCulture, "{0}", pair.Value));
            }
            File.WriteAllLines(FilePath, lines.ToArray());
        }
    }
}

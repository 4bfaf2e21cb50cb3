// Stand-in for the PreviewLabs.PlayerPrefs library: a key/value store kept as JSON in persistentDataPath/PlayerPrefs.txt.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PreviewLabs
{
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";

        private static Dictionary<string, object> m_Values = null;

        // The folder the values were read from; another persistentDataPath makes a fresh read.
        private static string m_LoadedPath = null;

        private static Dictionary<string, object> Values()
        {
            string path = UnityEngine.Application.persistentDataPath;
            if (m_Values == null || m_LoadedPath != path)
            {
                m_LoadedPath = path;
                m_Values = new Dictionary<string, object>();
                string file = Path.Combine(path, FileName);
                if (File.Exists(file))
                {
                    JObject stored = JObject.Parse(File.ReadAllText(file));
                    foreach (JProperty prop in stored.Properties())
                    {
                        if (prop.Value.Type == JTokenType.Integer)
                        {
                            m_Values[prop.Name] = (int)prop.Value;
                        }
                        else
                        {
                            m_Values[prop.Name] = (string)prop.Value;
                        }
                    }
                }
            }
            return m_Values;
        }

        public static bool HasKey(string key)
        {
            return Values().ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            if (Values().TryGetValue(key, out value) && value is string)
            {
                return (string)value;
            }
            return defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values()[key] = value;
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            if (Values().TryGetValue(key, out value) && value is int)
            {
                return (int)value;
            }
            return defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
        }

        public static void DeleteKey(string key)
        {
            Values().Remove(key);
        }

        public static void DeleteAll()
        {
            Values().Clear();
        }

        public static void Save()
        {
            Dictionary<string, object> values = Values();
            Directory.CreateDirectory(m_LoadedPath);
            File.WriteAllText(Path.Combine(m_LoadedPath, FileName), JsonConvert.SerializeObject(values, Formatting.Indented));
        }
    }
}

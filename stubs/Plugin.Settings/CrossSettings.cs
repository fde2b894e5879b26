// Stand-in for the Plugin.Settings library, which no registry here serves: only the members the app calls.
// Keeps settings in <data folder>/settings.json (data folder: CHECKIN_DATA, read at each call).
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }

    /// <summary>
    /// Settings live in a JSON file here, read again on every call and rewritten whole on every
    /// change, where Plugin.Settings uses the platform's own preferences store.
    /// </summary>
    internal class FileSettings : ISettings
    {
        private static readonly object Sync = new object();

        public string GetValueOrDefault(string key, string defaultValue)
        {
            CheckKey(key);
            lock (Sync)
            {
                var token = Load(PathOf())[key];
                if (token == null || token.Type == JTokenType.Null)
                {
                    return defaultValue;
                }
                return (string)token;
            }
        }

        public bool AddOrUpdateValue(string key, string value)
        {
            CheckKey(key);
            lock (Sync)
            {
                var path = PathOf();
                var settings = Load(path);
                if (value == null)
                {
                    settings.Remove(key);
                }
                else
                {
                    settings[key] = value;
                }
                Save(path, settings);
                return true;
            }
        }

        private static void CheckKey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                throw new ArgumentException("A setting needs a key.", nameof(key));
            }
        }

        private static string PathOf()
        {
            return Path.Combine(DataFolder(), "settings.json");
        }

        private static string DataFolder()
        {
            var folder = Environment.GetEnvironmentVariable("CHECKIN_DATA");
            if (string.IsNullOrEmpty(folder))
            {
                var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                folder = Path.Combine(home, ".checkin-data");
            }
            return folder;
        }

        private static JObject Load(string path)
        {
            if (!File.Exists(path))
            {
                return new JObject();
            }
            var text = File.ReadAllText(path);
            // Values stay the strings they were saved as (no date parsing).
            return string.IsNullOrWhiteSpace(text)
                ? new JObject()
                : JObject.Load(new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None });
        }

        private static void Save(string path, JObject settings)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var temporary = path + ".tmp";
            File.WriteAllText(temporary, settings.ToString(Formatting.Indented));
            File.Move(temporary, path, true);
        }
    }
}

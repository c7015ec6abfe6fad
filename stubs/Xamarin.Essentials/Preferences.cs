// Stand-in for Xamarin.Essentials Preferences: the values persist in preferences.json in the app-data folder.
using System.IO;
using Newtonsoft.Json.Linq;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        private static readonly object _lock = new object();

        public static string Get(string key, string defaultValue) => (string)Read(key) ?? defaultValue;

        public static int Get(string key, int defaultValue) => (int?)Read(key) ?? defaultValue;

        /// <summary>A null value removes the key.</summary>
        public static void Set(string key, string value) => Write(key, value == null ? null : new JValue(value));

        public static void Set(string key, int value) => Write(key, value);

        private static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        private static JToken Read(string key)
        {
            lock (_lock)
            {
                return Load()[key];
            }
        }

        private static void Write(string key, JToken value)
        {
            lock (_lock)
            {
                var values = Load();

                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;

                File.WriteAllText(FilePath, values.ToString());
            }
        }

        /// <summary>
        /// Every read and write parses the whole file again; Essentials on Android keeps values in
        /// shared preferences.
        /// </summary>
        private static JObject Load() => File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
    }
}

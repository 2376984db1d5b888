// Stands in for Xam.Plugins.Settings (Plugin.Settings.CrossSettings): settings kept in memory for the process.
using System.Collections.Generic;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        void Remove(string key, string fileName = null);
        void Clear(string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new MemorySettings();

        /// <summary>
        /// fileName is ignored, so every file name reads and writes one shared store, whereas
        /// Xam.Plugins.Settings keeps a separate store for each file name.
        /// </summary>
        sealed class MemorySettings : ISettings
        {
            readonly Dictionary<string, string> values = new Dictionary<string, string>();

            public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
            {
                lock (values) return values.TryGetValue(key, out var v) ? v : defaultValue;
            }

            public bool AddOrUpdateValue(string key, string value, string fileName = null)
            {
                lock (values) values[key] = value;
                return true;
            }

            public void Remove(string key, string fileName = null)
            {
                lock (values) values.Remove(key);
            }

            public void Clear(string fileName = null)
            {
                lock (values) values.Clear();
            }
        }
    }
}

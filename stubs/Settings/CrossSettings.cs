// Stand-in for Plugin.Settings (Xam.Plugins.Settings): the app's settings, kept in one JSON file
// beside the program so that they last across restarts.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        T GetValueOrDefault<T>(string key, T defaultValue);
        bool AddOrUpdateValue<T>(string key, T value);
        void Clear();
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        class FileSettings : ISettings
        {
            /// <summary>
            /// One file holds every key, and each get rereads the whole file. Plugin.Settings on
            /// Android keeps values in SharedPreferences instead.
            /// </summary>
            public static readonly string FileName = Path.Combine(AppContext.BaseDirectory, "settings.json");

            Dictionary<string, object> Read() => File.Exists(FileName)
                ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FileName)) ?? new Dictionary<string, object>()
                : new Dictionary<string, object>();

            public T GetValueOrDefault<T>(string key, T defaultValue)
            {
                lock (this)
                    return Read().TryGetValue(key, out var value) ? (T)Convert.ChangeType(value, typeof(T)) : defaultValue;
            }

            public bool AddOrUpdateValue<T>(string key, T value)
            {
                lock (this)
                {
                    var values = Read();
                    values[key] = value;
                    File.WriteAllText(FileName, JsonConvert.SerializeObject(values, Formatting.Indented));
                }
                return true;
            }

            public void Clear()
            {
                lock (this)
                    File.Delete(FileName);
            }
        }
    }
}

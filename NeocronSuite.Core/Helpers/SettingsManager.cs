using System;
using System.Collections.Generic;
using System.IO;
using NeocronSuite.Core.Data;
using NeocronSuite.Core.Settings;

namespace NeocronSuite.Core.Helpers
{
    /// <summary>
    /// Keeps each settings class as an XML file named after the class in the current profile's
    /// folder (<see cref="Statics.SettingsPath"/>). Settings are loaded once per profile and shared.
    /// </summary>
    public static class SettingsManager
    {
        private static readonly Dictionary<Type, object> LoadedSettings = new Dictionary<Type, object>();
        private static string _loadedPath;

        public static NeocronSuiteSettings Settings => GetSettings<NeocronSuiteSettings>();

        /// <summary>
        /// The settings of type <typeparamref name="T"/> of the current profile; defaults when the
        /// profile has none yet.
        /// </summary>
        public static T GetSettings<T>() where T : new()
        {
            lock (LoadedSettings)
            {
                if (_loadedPath != Statics.SettingsPath)
                {
                    // Another profile was chosen: its settings are read afresh.
                    LoadedSettings.Clear();
                    _loadedPath = Statics.SettingsPath;
                }

                if (!LoadedSettings.TryGetValue(typeof(T), out var settings))
                {
                    var fileName = GetFileName(typeof(T));
                    settings = File.Exists(fileName) ? XmlStore.Load<T>(fileName) : new T();
                    LoadedSettings[typeof(T)] = settings;
                }

                return (T)settings;
            }
        }

        /// <summary>
        /// Writes every loaded settings object.
        /// </summary>
        public static void SaveSettings()
        {
            lock (LoadedSettings)
            {
                foreach (var settings in new List<object>(LoadedSettings.Values))
                {
                    SaveSettings(settings);
                }
            }
        }

        public static void SaveSettings(object settings)
        {
            lock (LoadedSettings)
            {
                XmlStore.Save(GetFileName(settings.GetType()), settings);
                if (_loadedPath == Statics.SettingsPath)
                {
                    LoadedSettings[settings.GetType()] = settings;
                }
            }
        }

        private static string GetFileName(Type settingsType)
        {
            return Path.Combine(Statics.SettingsPath, settingsType.Name + ".xml");
        }
    }
}

using System.IO;
using NeocronSuite.Contracts.Constants;

namespace NeocronSuite.Core.Settings
{
    /// <summary>
    /// The host's settings of the current profile.
    /// </summary>
    public class NeocronSuiteSettings
    {
        /// <summary>
        /// Folder of the plugins; <see cref="SuiteConstants.AppPathToken"/> stands for the program's folder.
        /// </summary>
        public string PluginPath { get; set; } = Path.Combine(SuiteConstants.AppPathToken, "Plugins");

        public string PluginFilePattern { get; set; } = "NeocronSuite.Plugins.*.dll";

        /// <summary>
        /// Whether the 32 bit proxy is started to reach the game client.
        /// </summary>
        public bool Use32BitProxy { get; set; }

        /// <summary>
        /// Key of the last login, used to log in again at start.
        /// </summary>
        public string AuthKey { get; set; }
    }
}

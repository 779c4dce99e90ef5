using Neocron.Pegasus.IO.VirtualFileSystem;

namespace NeocronSuite.Plugins.VirtualFileSystemExplorer.Settings {
    /// <summary>
    /// Saved default store, read at service start and rewritten by SetDefault; an empty or blank
    /// StandardPath means no store is mounted at start.
    /// </summary>
    public class VirtualFileSystemSettings {
        public string StandardPath { get; set; }
        public VirtualSystemType VirtualSystemType { get; set; }
        public string TargetSection { get; set; }

        /// <summary>
        /// The online storage's address offered by the chooser: the backend on this machine.
        /// </summary>
        public string OnlineStorageAddress { get; set; } = "net.tcp://localhost:8081/VirtualFileSystemService";
    }
}

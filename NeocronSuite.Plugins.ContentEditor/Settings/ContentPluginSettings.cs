namespace NeocronSuite.Plugins.ContentEditor.Settings
{
    /// <summary>
    /// Settings of the content tools, kept by the settings manager in the current profile.
    /// </summary>
    public class ContentPluginSettings
    {
        /// <summary>
        /// Folder holding the external world editor (GameEd.exe and its neocron.ini); empty until
        /// "Configure CWET" stores one.
        /// </summary>
        public string CwetPath { get; set; }
    }
}

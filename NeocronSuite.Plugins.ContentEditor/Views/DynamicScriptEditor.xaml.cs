namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Lists the dynamic scripts of a server; bound to the
    /// <see cref="ViewModels.DynamicScriptEditorViewModel"/> that the plugin sets.
    /// </summary>
    public partial class DynamicScriptEditor
    {
        public DynamicScriptEditor()
        {
            InitializeComponent();
        }
    }
}

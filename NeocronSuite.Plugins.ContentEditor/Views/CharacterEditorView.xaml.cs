namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Shows a character file through its <see cref="ViewModels.CharacterEditor.CharacterEditorViewModel"/>.
    /// </summary>
    public partial class CharacterEditorView
    {
        public CharacterEditorView()
        {
            InitializeComponent();
        }
    }
}

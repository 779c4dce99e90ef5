using System.Collections.ObjectModel;
using System.Windows.Threading;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using NeocronSuite.Plugins.ContentEditor.Services;
using NeocronSuite.Plugins.ContentEditor.Views;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// Behind the Texture Manager: the shared texture list of the active file system, the texture
    /// shown, and the import of an edited texture.
    /// </summary>
    public class TextureEditorViewModel : ManagedViewModel<TextureEditorViewModel>
    {
        private TextureViewModel _selectedTexture;

        public TextureEditorViewModel()
        {
            ImportSettings = new EditiedTextureSettingsViewModel();
            ImportCommand = new UiCommand();
            ImportCommand.OnExecution += ImportCommand_OnExecution;
            ChooseTargetCommand = new UiCommand();
            ChooseTargetCommand.OnExecution += ChooseTargetCommand_OnExecution;
            SaveCommand = new UiCommand();
            // Saving covers the whole TextureManager, not only the selected texture.
            SaveCommand.OnExecution += (sender, e) => DoBusyAction(TextureManager.Persist, null, "Saving textures...");

            DoBusyAction(() =>
            {
                var vfsMessage = new GetActiveVfsMessage();
                RequestAction(vfsMessage);
                // Loading is handed to the UI thread at Background priority, so pending input and
                // rendering run first.
                ExecuteInUiThread(() => TextureManager.Load(vfsMessage.VirtualFileSystem), DispatcherPriority.Background);
            }, null, "Loading textures...");
        }

        /// <summary>
        /// TextureManager's own collection, not a copy, so edits to it show here without a
        /// notification from this view model.
        /// </summary>
        public ObservableCollection<TextureViewModel> Textures => TextureManager.Textures;

        public EditiedTextureSettingsViewModel ImportSettings { get; }

        public UiCommand ImportCommand { get; }

        public UiCommand ChooseTargetCommand { get; }

        public UiCommand SaveCommand { get; }

        public TextureViewModel SelectedTexture
        {
            get { return _selectedTexture; }
            private set
            {
                _selectedTexture = value;
                Notify("SelectedTexture");
            }
        }

        /// <summary>
        /// Shows the texture picked in the list.
        /// </summary>
        public void UpdateSelectedTexture(TextureViewModel texture)
        {
            SelectedTexture = texture;
        }

        /// <summary>
        /// Lets the user pick the texture to replace; its category and identifier become the
        /// import target.
        /// </summary>
        private void ChooseTargetCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            var selector = new TextureSelector();
            // ShowDialog blocks until the selector closes; closing it without a pick leaves the
            // import target unchanged.
            selector.ShowDialog();
            if (selector.SelectedTexture == null)
                return;
            ImportSettings.Category = selector.SelectedTexture.Category;
            ImportSettings.Identifier = selector.SelectedTexture.Identifier;
        }

        private void ImportCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // Without a file system, a file and a category the user is told and nothing changes.
            if (TextureManager.FileSystem == null || string.IsNullOrWhiteSpace(ImportSettings.File) || string.IsNullOrWhiteSpace(ImportSettings.Category))
            {
                PopupMessage("Choose a file, a category and an identifier first.");
                return;
            }
            // The imported texture becomes the one shown; it reaches the file system only when
            // Save runs.
            SelectedTexture = TextureManager.Import(ImportSettings);
            PopupMessage($"Texture {ImportSettings.Identifier} imported, save to write it.");
        }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
            // MainViewModel asks once for all textures.
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }
    }
}

/*
 * Holds the state of one editor view: the text document, the highlighting definition and the
 * content message the text came from. OpenFile decodes the message's bytes into a TextDocument and
 * stores the message. The save command encodes the current text back into that same message and
 * hands it to the host to save. Property setters raise change notifications so the bound view
 * refreshes. Saving depends on OpenFile having run first, because it writes into the stored
 * message and reads the stored document.
 */
using System.Text;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Highlighting;
using Neocron.Pegasus;
using NeocronSuite.Core;
using NeocronSuite.Core.EventArgs;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels;
using uneX.Hurricane.Xaml;
using UserControl = System.Windows.Controls.UserControl;

namespace NeocronSuite.Plugins.Ide.ViewModel
{
    public class MainViewModel : ManagedViewModel<MainViewModel>
    {
        private readonly IdeEditorPlugin _ideEditorPlugin;
        private TextDocument _text;
        private IHighlightingDefinition _syntax;
        private bool _isDynamicContent;
        private string _fileName;
        /// <summary>
        /// Kept so that saving can write the edited bytes into the same message the content arrived
        /// in.
        /// </summary>
        private HandleContentMessage _handleContentMessage;

        public MainViewModel(IdeEditorPlugin ideEditorPlugin)
        {
            _ideEditorPlugin = ideEditorPlugin;
            SaveCommand = new UiCommand();
            SaveCommand.OnExecution += SaveCommand_OnExecution;
        }

        private void SaveCommand_OnExecution(object sender, UiCommandEventArgs<object> e)
        {
            // Uses the same NeocronTextEncoding type that decoded the content in OpenFile.
            _handleContentMessage.Content = NeocronTextEncoding.GetData(this.Text.Text);
            Statics.HostCommunicationManager.SaveContent(this._handleContentMessage, null, null);
        }

        public TextDocument Text
        {
            get { return _text; }
            set
            {
                _text = value;
                Notify("Text");
            }
        }

        public IHighlightingDefinition Syntax
        {
            get { return _syntax; }
            set
            {
                _syntax = value;
                Notify("Syntax");
            }
        }

        public UiCommand SaveCommand { get; set; }

        protected override void ApplicationIsClosing(AppClosingEventArgs appClosingEventArgs)
        {
        }

        protected override void LoginHasChanged(LoginHasChangedEventArgs loginHasChangedEventArgs)
        {
        }

        protected override void HasVerifiedSession(SessionVerifiationEventArgs sessionVerifiationEvent)
        {
        }

        /// <summary>
        /// Always returns true; the caller does not check the result.
        /// </summary>
        public bool OpenFile(IHighlightingDefinition definition, HandleContentMessage contentMessage)
        {
            this._handleContentMessage = contentMessage;
            Syntax = definition;
            // A new TextDocument replaces the previous one rather than being edited, so the
            // setter's notification makes the bound view pick up the new document.
            Text = new TextDocument(NeocronTextEncoding.GetString(contentMessage.Content));
            return true;
        }
    }
}

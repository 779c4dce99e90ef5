/*
 * Plugs a syntax-highlighting text editor into the host suite. Start must run before messages are
 * handled: it loads every .xshd file under the assembly's folder into AvalonEdit's
 * HighlightingManager and into a local dictionary keyed by extension. CanHandleMessage offers to
 * open content only when a HandleContentRequest names a content type with a loaded definition.
 * HandlePluginMessage then routes that request to Open, which builds a view model on the UI thread
 * and asks the host to show it in a new Editor view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using Microsoft.Windows.Controls.Ribbon;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Core;
using NeocronSuite.Core.Messages;
using NeocronSuite.Plugins.Ide.View;
using NeocronSuite.Plugins.Ide.ViewModel;
using uneX.Hurricane.Extensions;
using uneX.Hurricane.Xaml;
using Xceed.Wpf.AvalonDock;

namespace NeocronSuite.Plugins.Ide
{
    public class IdeEditorPlugin : INeocronSuitePlugin
    {
        public string Name { get; private set; }
        public string DisplayName { get; private set; }
        public Version Version { get; private set; }
        public ImageSource Icon { get; private set; }
        public System.Windows.Controls.UserControl View { get; private set; }
        public Ribbon RibbonBar { get; set; }
        public DockingManager DockManager { get; set; }
        public IHostCommunicationManager CommunicationManager { get; set; }
        public bool SupressStandardUiCreation { get; set; }

        /// <summary>
        /// Keys are lowercase extensions with a leading dot, one per .xshd file, and only Start
        /// fills it; until then no content type matches.
        /// </summary>
        private readonly Dictionary<string, IHighlightingDefinition> _highlightingDefinitions =
            new Dictionary<string, IHighlightingDefinition>();

        public IdeEditorPlugin()
        {
            Name = "Integrated Development Environment";
            DisplayName = "Integrated Development Environment";
            Version = GetType().Assembly.GetName().Version;
            Icon = ImageSourceHelper.GetResourceImage("/Assets/Icons/plugin.ico");
            // The plugin's own View gets a view model with no file opened; each piece of opened
            // content gets its own Editor and view model from Open.
            View = new Editor {DataContext = new MainViewModel(this)};
        }

        public void Start()
        {
            foreach (
                string file in
                    Directory.GetFiles(GetType().Assembly.AssemblyPath(), "*.xshd", SearchOption.AllDirectories))
            {
                using (FileStream fs = File.Open(file, FileMode.Open, FileAccess.Read))
                using (var reader = new System.Xml.XmlTextReader(fs))
                {
                    IHighlightingDefinition syntax = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                    // The file name supplies the extension, so 'Lua.xshd' gives '.lua'. Two .xshd
                    // files with the same name in different subfolders produce the same key, and
                    // Dictionary.Add throws on the second one.
                    string ext = "." + Path.GetFileNameWithoutExtension(file).ToLower();
                    HighlightingManager.Instance.RegisterHighlighting(ext, new[] {ext}, syntax);
                    _highlightingDefinitions.Add(ext, syntax);
                }
            }
        }

        public void Stop()
        {
        }

        public void Show()
        {
        }

        public void Hide()
        {
        }

        public void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage)
        {
            if (pluginMessage.Type == PluginMessageType.HandleContentRequest)
                Open(pluginMessage);
        }

        public CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage)
        {
            if (pluginMessage.Type == PluginMessageType.HandleContentRequest)
            {
                var msg = (HandleContentMessage) pluginMessage;

                // Returning null declines the request, the same as for any other message type.
                if (GetHighlightDefinition(msg.ContentType) == null)
                    return null;

                return new CanHandleRequestResult("Open in Texteditor...");
            }

            return null;
        }

        private void Open(INeocronSuitePluginMessage pluginMessage)
        {
            // The work is queued to the UI thread at Background priority because it creates WPF
            // controls.
            Statics.ExecuteInUiThread(() =>
            {
                var model = new MainViewModel(this);
                if (pluginMessage.Type == PluginMessageType.HandleContentRequest)
                {
                    var msg = (HandleContentMessage) pluginMessage;
                    // The check keeps OpenFile from receiving a null definition; when nothing
                    // matches, no view is created.
                    if (GetHighlightDefinition(msg.ContentType) == null)
                        return;

                    model.OpenFile(GetHighlightDefinition(msg.ContentType), msg);
                    CommunicationManager.CreateView(msg.Name,
                        new Editor {DataContext = model}, Icon,
                        msg.Name, true);

                    pluginMessage.State = PluginMessageTypeState.Closed;
                }
            }, System.Windows.Threading.DispatcherPriority.Background);
            // The message is marked Closed here as well, whether or not the queued work found a
            // definition.
            pluginMessage.State = PluginMessageTypeState.Closed;
        }

        /// <summary>
        /// Takes the message's content type and matches on its trailing extension; a value with no
        /// dot yields an empty extension and no match.
        /// </summary>
        private IHighlightingDefinition GetHighlightDefinition(string contentType)
        {
            // Lowercasing first means 'Scripts/Main.LUA' yields '.lua'. A null content type throws
            // at ToLower.
            string ext = Path.GetExtension(contentType.ToLower());

            foreach (var highlightDefinition in _highlightingDefinitions)
            {
                if (string.Equals(highlightDefinition.Key, ext, StringComparison.CurrentCultureIgnoreCase))
                    return highlightDefinition.Value;
            }

            return null;
        }

        public void SaveNow()
        {
        }
    }
}

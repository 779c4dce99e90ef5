using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Contracts.Ui;
using NeocronSuite.Contracts.Ui.Representations;
using NeocronSuite.Contracts.ViewModels;
using NeocronSuite.Core.Messages;
using NeocronSuite.Core.ViewModels.DockManager;
using NeocronSuite.Core.ViewModels.Ribbon;

namespace NeocronSuite.Core
{
    /// <summary>
    /// The host's side of <see cref="IHostCommunicationManager"/>: views and ribbon buttons go into
    /// the main window's view models, everything else becomes a plugin message sent through the
    /// pipe that the host hands in (the plugin service).
    /// </summary>
    public class HostCommunicationManager : IHostCommunicationManager
    {
        private const string GeneralTabHeader = "General";

        private readonly DockManagerMainViewModel _dockManagerMainViewModel;
        private readonly RibbonMainViewModel _ribbonMainViewModel;
        private readonly Func<INeocronSuitePluginMessage, INeocronSuitePluginMessage> _communicationPipe;
        private readonly Dispatcher _dispatcher;

        public HostCommunicationManager(DockManagerMainViewModel dockManagerMainViewModel, RibbonMainViewModel ribbonMainViewModel, Func<INeocronSuitePluginMessage, INeocronSuitePluginMessage> communicationPipe, Dispatcher dispatcher)
        {
            _dockManagerMainViewModel = dockManagerMainViewModel;
            _ribbonMainViewModel = ribbonMainViewModel;
            _communicationPipe = communicationPipe;
            _dispatcher = dispatcher;
        }

        public DockManagerPaneViewModel CreateView(string title, object view, object icon, string toolTip = null, bool canClose = true)
        {
            var pane = new DockManagerPaneViewModel { Title = title, Content = view, Icon = icon, ToolTip = toolTip, CanClose = canClose, IsActive = true };
            InUiThread(() => _dockManagerMainViewModel.Documents.Add(pane));
            return pane;
        }

        public IRibbonTabRepresentation GeneralTab()
        {
            return _ribbonMainViewModel.GetTab(GeneralTabHeader);
        }

        public void CreateRibbonButton(IRibbonTabRepresentation tab, string label, object icon, Action<object> action, int groupIndex = 0)
        {
            var button = new RibbonButtonViewModel(label, icon, action);
            InUiThread(() => ((RibbonTabViewModel)tab).GetGroup(groupIndex).Buttons.Add(button));
        }

        public void Log(string message, LogLevel logLevel = LogLevel.Info)
        {
            RequestAction(new LogActionMessage { Message = message, LogLevel = logLevel });
        }

        public void SetStatus(string message)
        {
            RequestAction(new HostApplicationMessage { ActionTypes = { HostApplicationActionType.SetStatusMessage }, Message = message });
        }

        public void UpdateProgressBar(ProgressBarSettings progressBarSettings)
        {
            RequestAction(new HostApplicationMessage { ActionTypes = { HostApplicationActionType.SetProgressBar }, ProgressBar = progressBarSettings });
        }

        /// <summary>
        /// Content read from a file is written back with a file save (to <paramref name="fileName"/>
        /// when given); other content goes back as a <see cref="PluginMessageType.Save"/> message,
        /// which the plugin that asked for the edit recognises by name and type. The outcome is
        /// also set on <paramref name="contentMessage"/>.
        /// </summary>
        public INeocronSuitePluginMessage SaveContent(INeocronSuitePluginMessage contentMessage, INeocronSuitePlugin sender = null, string fileName = null)
        {
            var content = (HandleContentMessage)contentMessage;
            fileName = fileName ?? content.FileContextMessage?.FileName;
            INeocronSuitePluginMessage save;
            if (fileName != null)
            {
                save = new FileIoMessage { Action = IoActionType.Save, FileName = fileName, Data = content.Content };
            }
            else
            {
                save = new HandleContentMessage
                {
                    Type = PluginMessageType.Save,
                    Name = content.Name,
                    ContentType = content.ContentType,
                    Content = content.Content,
                    VirtualFileSystemContext = content.VirtualFileSystemContext,
                    Source = sender
                };
            }

            RequestAction(save);
            content.State = save.State;
            content.Exception = save.Exception;
            return save;
        }

        public byte[] OpenFile(string fileName)
        {
            var read = new FileIoMessage { Action = IoActionType.Read, FileName = fileName };
            RequestAction(read);
            return read.State == PluginMessageTypeState.Success ? read.Data : null;
        }

        /// <summary>
        /// With a colour, the colour is sent first; it applies to the text that follows.
        /// </summary>
        public void SendMessageToNeocron(string message, System.Drawing.Color? color = null)
        {
            if (color.HasValue)
            {
                RequestAction(new NeocronClientActionMessage { ActionType = NeocronClientActionType.SendColoredMessage, Color = color.Value });
            }
            RequestAction(new NeocronClientActionMessage { ActionType = NeocronClientActionType.SendMessage, Message = message });
        }

        public Task SendCommandToNeocronAsync(string command)
        {
            return Task.Run(() => RequestAction(new NeocronClientActionMessage { ActionType = NeocronClientActionType.SendRawMessage, Message = command }));
        }

        public INeocronSuitePluginMessage RequestAction(INeocronSuitePluginMessage pluginMessage)
        {
            return _communicationPipe(pluginMessage);
        }

        /// <summary>
        /// The view models are bound to the main window, so they change on its thread.
        /// </summary>
        private void InUiThread(Action action)
        {
            if (_dispatcher == null || _dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                _dispatcher.Invoke(action);
            }
        }
    }
}

using System;
using System.Windows.Media;
using NeocronSuite.Contracts;
using NeocronSuite.Contracts.Messages;

namespace NeocronSuite.Core
{
    /// <summary>
    /// Base of plugins that take messages through <see cref="PushMessage"/>.
    /// </summary>
    public abstract class NeocronSuitePluginBase : INeocronSuitePlugin
    {
        public abstract string Name { get; }

        public abstract string DisplayName { get; }

        public abstract Version Version { get; }

        public abstract ImageSource Icon { get; }

        public abstract IHostCommunicationManager CommunicationManager { get; set; }

        public abstract bool SupressStandardUiCreation { get; set; }

        public abstract void Start();

        public abstract void Stop();

        public abstract void Show();

        public abstract void Hide();

        public abstract void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage);

        public abstract CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage);

        public abstract void SaveNow();

        /// <summary>
        /// Hands a message that the host routed to this plugin to <see cref="HandlePluginMessage"/>.
        /// </summary>
        public void PushMessage(INeocronSuitePluginMessage pluginMessage)
        {
            HandlePluginMessage(pluginMessage);
        }
    }
}

using System;
using System.Windows.Media;
using NeocronSuite.Contracts.Messages;

namespace NeocronSuite.Contracts
{
    /// <summary>
    /// A plugin of the suite: loaded by the host, started with the host communication manager and
    /// offered every message that it says it can handle.
    /// </summary>
    public interface INeocronSuitePlugin
    {
        string Name { get; }

        string DisplayName { get; }

        Version Version { get; }

        ImageSource Icon { get; }

        /// <summary>
        /// Set by the host before <see cref="Start"/>.
        /// </summary>
        IHostCommunicationManager CommunicationManager { get; set; }

        bool SupressStandardUiCreation { get; set; }

        void Start();

        void Stop();

        void Show();

        void Hide();

        void HandlePluginMessage(INeocronSuitePluginMessage pluginMessage);

        /// <summary>
        /// Null declines the message; any result claims it.
        /// </summary>
        CanHandleRequestResult CanHandleMessage(INeocronSuitePluginMessage pluginMessage);

        void SaveNow();
    }
}

using System;
using System.Threading.Tasks;
using NeocronSuite.Contracts.Logging;
using NeocronSuite.Contracts.Messages;
using NeocronSuite.Contracts.Ui;
using NeocronSuite.Contracts.Ui.Representations;
using NeocronSuite.Contracts.ViewModels;

namespace NeocronSuite.Contracts
{
    /// <summary>
    /// What the host offers the plugins: views and ribbon buttons in the main window, and every
    /// other request as a plugin message sent through the host's pipe.
    /// </summary>
    public interface IHostCommunicationManager
    {
        /// <summary>
        /// Shows <paramref name="view"/> (a WPF element) as a document of the main window's dock
        /// manager; <paramref name="icon"/> is an image source.
        /// </summary>
        DockManagerPaneViewModel CreateView(string title, object view, object icon, string toolTip = null, bool canClose = true);

        /// <summary>
        /// The ribbon tab that the plugins share.
        /// </summary>
        IRibbonTabRepresentation GeneralTab();

        /// <summary>
        /// Adds a button to the group at <paramref name="groupIndex"/> of the tab; the action gets
        /// the command parameter.
        /// </summary>
        void CreateRibbonButton(IRibbonTabRepresentation tab, string label, object icon, Action<object> action, int groupIndex = 0);

        void Log(string message, LogLevel logLevel = LogLevel.Info);

        void SetStatus(string message);

        void UpdateProgressBar(ProgressBarSettings progressBarSettings);

        /// <summary>
        /// Sends edited content back where it came from: into its file (or <paramref name="fileName"/>)
        /// when it was read from one, else to the plugin that asked for the edit.
        /// </summary>
        INeocronSuitePluginMessage SaveContent(INeocronSuitePluginMessage contentMessage, INeocronSuitePlugin sender = null, string fileName = null);

        /// <summary>
        /// Reads a file through the plugins; null when nobody could read it.
        /// </summary>
        byte[] OpenFile(string fileName);

        void SendMessageToNeocron(string message, System.Drawing.Color? color = null);

        Task SendCommandToNeocronAsync(string command);

        INeocronSuitePluginMessage RequestAction(INeocronSuitePluginMessage pluginMessage);
    }
}

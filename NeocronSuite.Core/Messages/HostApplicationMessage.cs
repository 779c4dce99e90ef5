using System.Collections.Generic;
using System.Drawing;
using NeocronSuite.Contracts.PluginEnums;
using NeocronSuite.Contracts.Ui;

namespace NeocronSuite.Core.Messages
{
    /// <summary>
    /// Asks the host for changes of its window: busy state, status text and colour, progress bar.
    /// The actions are carried out in the order given.
    /// </summary>
    public class HostApplicationMessage : PluginMessageBase
    {
        public HostApplicationMessage() : base(PluginMessageType.HostApplicationRequest)
        {
        }

        public List<HostApplicationActionType> ActionTypes { get; set; } = new List<HostApplicationActionType>();

        public bool IsBusy { get; set; }

        public string Message { get; set; }

        public Color Color { get; set; }

        public ProgressBarSettings ProgressBar { get; set; }
    }

    public enum HostApplicationActionType
    {
        SetBusyState,
        SetStatusMessage,
        SetErrorMessage,

        /// <summary>
        /// Sets the status text and hides the message overlay.
        /// </summary>
        SetQuestionMessage,
        SetStatusColor,
        ResetStatusColor,
        SetProgressBar,
        UpdateView
    }
}

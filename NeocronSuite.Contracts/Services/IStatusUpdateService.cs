using System.Drawing;

namespace NeocronSuite.Contracts.Services
{
    /// <summary>
    /// The status bar of the main window.
    /// </summary>
    public interface IStatusUpdateService
    {
        void ShowMessage(string message, bool autoHide = true);

        void HideMessage();

        /// <summary>
        /// Null shows a full bar.
        /// </summary>
        void UpdateProgress(int? progress);

        void SetStatusColor(Color color);

        void ResetStatusColor();
    }
}

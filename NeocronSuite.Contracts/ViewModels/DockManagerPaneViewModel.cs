using uneX.Hurricane.Xaml;

namespace NeocronSuite.Contracts.ViewModels
{
    /// <summary>
    /// A document of the main window's dock manager: a plugin's view with its title and icon.
    /// </summary>
    public class DockManagerPaneViewModel : ViewModel<DockManagerPaneViewModel>
    {
        private string _title;
        private bool _isActive;

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                Notify("Title");
            }
        }

        public object Content { get; set; }

        public object Icon { get; set; }

        public string ToolTip { get; set; }

        public bool CanClose { get; set; }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                _isActive = value;
                Notify("IsActive");
            }
        }
    }
}

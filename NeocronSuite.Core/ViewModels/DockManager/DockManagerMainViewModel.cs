using System.Collections.ObjectModel;
using NeocronSuite.Contracts.ViewModels;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Core.ViewModels.DockManager
{
    /// <summary>
    /// The documents shown in the main window's dock manager.
    /// </summary>
    public class DockManagerMainViewModel : ViewModel<DockManagerMainViewModel>
    {
        public ObservableCollection<DockManagerPaneViewModel> Documents { get; } = new ObservableCollection<DockManagerPaneViewModel>();
    }
}

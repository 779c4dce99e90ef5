/*
 * Holds the entries a user picks from and the current pick. Setting SelectedItem raises a change
 * notice under that name for bound views, and nothing checks that the pick is one of the Entries.
 */
using System.Collections.ObjectModel;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Core.ViewModels.UserChoice
{
    /// <summary>
    /// Entries to choose one from (profiles, plugins).
    /// </summary>
    public class UserChoiceViewModel : ViewModel<UserChoiceViewModel>
    {
        private UserChoiceEntryViewModel _selectedItem;

        public ObservableCollection<UserChoiceEntryViewModel> Entries { get; } = new ObservableCollection<UserChoiceEntryViewModel>();

        public UserChoiceEntryViewModel SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                _selectedItem = value;
                Notify("SelectedItem");
            }
        }
    }
}

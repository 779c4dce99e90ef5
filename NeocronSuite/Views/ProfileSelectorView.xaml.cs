/*
 * Lets the user pick, clone or delete profiles, each of which is a subdirectory of
 * Statics.ProfilesPath. The constructor fills the shared UserChoiceViewModel with one entry per
 * directory, and each entry loads its own data through Load. Every entry is saved when the window
 * closes and again before each reload. Use points the settings path at the chosen profile's folder
 * and closes the window. Clone and delete change the folders through Statics and then rebuild the
 * list.
 */
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.VisualBasic;
using NeocronSuite.Core;
using NeocronSuite.Core.ViewModels.UserChoice;
using uneX.Hurricane.Xaml.Custom.Windows;

// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    public partial class ProfileSelectorView : CiWindow
    {
        private readonly UserChoiceViewModel _viewModel;

        public ProfileSelectorView()
        {
            InitializeComponent();
            // Saving on Closing covers every way the window is closed, Use included.
            this.Closing += ProfileSelectorView_Closing;
            _viewModel = this.choiceView.DataContext as UserChoiceViewModel;
            LoadProfiles();
        }

        private void ProfileSelectorView_Closing(object sender, CancelEventArgs e)
        {
            foreach (var userChoiceEntryViewModel in _viewModel.Entries)
            {
                userChoiceEntryViewModel.Save();
            }
        }

        public bool Aborted { get; set; }

        private void LoadProfiles()
        {
            // These are full directory paths; each becomes one entry named by its last segment, so
            // a folder ending in \Default yields a profile named Default.
            var profiles = Directory.GetDirectories(Statics.ProfilesPath);
            if (_viewModel == null) return;
            // Entries are saved before they are rebuilt from disk, so edits made in the list
            // persist.
            ProfileSelectorView_Closing(this, null);
            _viewModel.Entries.Clear();
            foreach (var profile in profiles)
            {
                var name = Path.GetFileName(profile);
                var item = new UserChoiceEntryViewModel
                {
                    Name = name,
                    ProfilePath = profile
                };
                item.Load();
                _viewModel.Entries.Add(item);
            }
        }

        private void ChoiceView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Use(_viewModel.SelectedItem);
        }

        private void Use(UserChoiceEntryViewModel selectedItem)
        {
            if (selectedItem == null) return;
            // The path is rebuilt from ProfilesPath and the entry name, which gives the same
            // folder that LoadProfiles stored as ProfilePath.
            Statics.SetSettingsPath(Path.Combine(Statics.ProfilesPath, selectedItem.Name));
            Close();
        }

        private void ButtonBase_OnClickClone(object sender, RoutedEventArgs e)
        {
            if (_viewModel.SelectedItem == null) return;
            var profileName = _viewModel.SelectedItem.Name;
            // InputBox returns an empty string when the user cancels, so Cancel and a blank name
            // both stop at the next check.
            var newName = Interaction.InputBox("Please enter the new profile name", "Clone profile", "MyNewProfile");
            if (string.IsNullOrEmpty(newName)) return;
            // An existing folder of that name blocks the clone; for example, cloning as Default
            // fails when a Default profile already exists.
            if (Directory.Exists(Path.Combine(Statics.ProfilesPath, newName)))
            {
                MessageBox.Show("The profile alredy exists", "Clone profile", MessageBoxButton.OK,
                    MessageBoxImage.Exclamation);
                return;
            }

            // CloneProfile takes profile names, not paths; the reload then lists the new profile.
            Statics.CloneProfile(profileName, newName);
            LoadProfiles();
        }

        private void ButtonBase_OnClickDelete(object sender, RoutedEventArgs e)
        {
            if (_viewModel.SelectedItem == null) return;
            var profileName = _viewModel.SelectedItem.Name;
            // Only an explicit No stops the deletion.
            if (MessageBox.Show(
                    $"Do you really want to delete profile '{profileName}'?",
                    "Delete profile", MessageBoxButton.YesNo,
                    MessageBoxImage.Exclamation) == MessageBoxResult.No)
            {
                return;
            }

            // RemoveProfile works on the name, and the reload drops the entry from the list.
            Statics.RemoveProfile(profileName);
            LoadProfiles();
        }

        private void ButtonBase_OnClickUse(object sender, RoutedEventArgs e)
        {
            Use(_viewModel.SelectedItem);
        }

        private void choiceView_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}

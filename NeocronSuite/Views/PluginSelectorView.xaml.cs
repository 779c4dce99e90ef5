/*
 * Lets the user choose one plugin. Assigning Plugins rebuilds the entries of the
 * UserChoiceViewModel taken from the embedded choiceView's DataContext, and each entry keeps its
 * PluginStartInfo as DataObject. A double-click or the Use button stores the chosen plugin in
 * SelectedPlugin and closes the window. Cancel closes it without touching SelectedPlugin, so
 * SelectedPlugin is the result to read once the window has closed.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using NeocronSuite.Services;
using uneX.Hurricane.Xaml.Custom.Windows;
using Brushes = System.Windows.Media.Brushes;

// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    public partial class PluginSelectorView : CiWindow
    {
        public NeocronSuite.Contracts.INeocronSuitePlugin SelectedPlugin { get; private set; }
        private readonly Core.ViewModels.UserChoice.UserChoiceViewModel _viewModel;
        private List<PluginStartInfo> _plugins;

        public List<PluginStartInfo> Plugins
        {
            get { return _plugins; }
            set
            {
                // Each assignment rebuilds the displayed entries. Assigning null leaves the
                // current entries in place, because LoadPlugins returns before clearing.
                _plugins = value;
                LoadPlugins();
            }
        }

        public PluginSelectorView()
        {
            InitializeComponent();
            // Null when choiceView's DataContext is not a UserChoiceViewModel; LoadPlugins then
            // shows nothing.
            _viewModel = this.choiceView.DataContext as Core.ViewModels.UserChoice.UserChoiceViewModel;
        }

        private void LoadPlugins()
        {
            if (Plugins == null) return;
            if (_viewModel == null) return;
            _viewModel.Entries.Clear();
            foreach (var plugin in Plugins)
            {
                var name = plugin.Plugin.DisplayName;
                // DataObject keeps the PluginStartInfo so that Use can get the plugin back from
                // the selected entry.
                var item = new Core.ViewModels.UserChoice.UserChoiceEntryViewModel
                {
                    Name = name,
                    DataObject = plugin
                };
                item.Icon = plugin.Plugin.Icon;
                item.Description = plugin.Description;
                _viewModel.Entries.Add(item);
            }
        }

        private void ChoiceView_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Use(_viewModel.SelectedItem);
        }

        private void Use(Core.ViewModels.UserChoice.UserChoiceEntryViewModel selectedItem)
        {
            // With nothing selected the window stays open.
            if (selectedItem == null) return;
            // SelectedPlugin becomes null if the entry's DataObject is not a PluginStartInfo.
            SelectedPlugin = (selectedItem.DataObject as PluginStartInfo)?.Plugin;
            Close();
        }


        private void ButtonBase_OnClickCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }



        private void ButtonBase_OnClickUse(object sender, RoutedEventArgs e)
        {
            Use(_viewModel.SelectedItem);
        }
    }
}

/*
 * Models the main window's ribbon as tabs holding groups holding buttons. Tabs are found by header
 * and groups by position, and either is created on first request. So callers can add a button by
 * naming a tab and a group index without building the hierarchy first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using NeocronSuite.Contracts.Ui.Representations;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Core.ViewModels.Ribbon
{
    /// <summary>
    /// The main window's ribbon: tabs of groups of buttons.
    /// </summary>
    public class RibbonMainViewModel : ViewModel<RibbonMainViewModel>
    {
        public ObservableCollection<RibbonTabViewModel> Tabs { get; } = new ObservableCollection<RibbonTabViewModel>();

        /// <summary>
        /// The tab with the header, added when missing.
        /// </summary>
        public RibbonTabViewModel GetTab(string header)
        {
            // Headers match by ordinal, case-sensitive string equality, so "Edit" and "edit" end
            // up as two separate tabs.
            var tab = Tabs.FirstOrDefault(x => x.Header == header);
            if (tab == null)
            {
                // A new tab goes to the end of the collection, so tabs appear in the order they
                // are first requested.
                tab = new RibbonTabViewModel { Header = header };
                Tabs.Add(tab);
            }
            return tab;
        }
    }

    public class RibbonTabViewModel : IRibbonTabRepresentation
    {
        public string Header { get; set; }

        public ObservableCollection<RibbonGroupViewModel> Groups { get; } = new ObservableCollection<RibbonGroupViewModel>();

        /// <summary>
        /// The group at the index, adding groups up to it when missing.
        /// </summary>
        public RibbonGroupViewModel GetGroup(int index)
        {
            // Fills any gap with empty, headerless groups: asking for index 2 on a tab with no
            // groups adds three groups and returns the third. A negative index adds nothing and
            // makes the indexer throw.
            while (Groups.Count <= index)
            {
                Groups.Add(new RibbonGroupViewModel());
            }
            return Groups[index];
        }
    }

    public class RibbonGroupViewModel
    {
        public string Header { get; set; }

        public ObservableCollection<RibbonButtonViewModel> Buttons { get; } = new ObservableCollection<RibbonButtonViewModel>();
    }

    public class RibbonButtonViewModel
    {
        public RibbonButtonViewModel(string label, object icon, Action<object> action)
        {
            Label = label;
            Icon = icon;
            Command = new UiCommand();
            // Whatever parameter the command is executed with is passed on to the action.
            Command.OnExecution += (sender, e) => action(e.Parameter);
        }

        public string Label { get; }

        public object Icon { get; }

        public UiCommand Command { get; }
    }
}

/*
 * When the entry list starts a new row, runs the AddCommand of the GeneralEditorViewModel,
 * provided the DataContext is one and the command is set.
 */
using System.Windows.Controls;

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    public partial class GeneralEditorView
    {
        public GeneralEditorView()
        {
            InitializeComponent();
            this.EntryList.InitializingNewItem += EntryList_InitializingNewItem;
        }

        private void EntryList_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            (DataContext as ViewModels.GeneralEditorViewModel)?.AddCommand?.Execute(null);
        }
    }
}

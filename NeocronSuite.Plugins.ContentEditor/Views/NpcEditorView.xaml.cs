/*
 * Builds the view and gives each instance its own new NpcEditorViewModel as DataContext.
 */
using System.Windows.Controls;
using NeocronSuite.Plugins.ContentEditor.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    public partial class NpcEditorView : UserControl
    {
        public NpcEditorView()
        {
            InitializeComponent();
            DataContext=new NpcEditorViewModel();
        }
    }
}

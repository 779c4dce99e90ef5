/*
 * Code-behind that gives the online world editor view a new OnlineWorldEditorViewModel as
 * DataContext, so whoever creates the view needs no setup.
 */
using System.Windows;
using System.Windows.Controls;
using NeocronSuite.Plugins.ContentEditor.ViewModels;

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Interaction logic for OnlineWorldEditor.xaml
    /// </summary>
    public partial class OnlineWorldEditor : UserControl
    {
        public OnlineWorldEditor()
        {
            InitializeComponent();
            DataContext = new OnlineWorldEditorViewModel();
        }
    }
}

/*
 * Code-behind for the editor view; its constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace NeocronSuite.Plugins.Ide.View
{
    public partial class Editor : UserControl
    {
        public Editor()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;
using System.Windows.Input;
using NeocronSuite.Plugins.ContentEditor.ViewModels;

#pragma warning disable 1591

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Interaction logic for WeaponEditorView.xaml
    /// </summary>
    public partial class WeaponEditorView : UserControl
    {
        private readonly WeaponEditorViewModel _weaponEditorViewModel;

        /// <summary>
        /// Each view creates and owns its own view model, so editors opened from separate button
        /// clicks share no state.
        /// </summary>
        public WeaponEditorView()
        {
            InitializeComponent();
            _weaponEditorViewModel = new WeaponEditorViewModel();
            DataContext = _weaponEditorViewModel;
        }

        /// <summary>
        /// Wired from the XAML TextBox, so the handler has to stay even though it is empty.
        /// </summary>
        private void UIElement_OnKeyDown(object sender, KeyEventArgs e)
        {
            
        }
    }
}

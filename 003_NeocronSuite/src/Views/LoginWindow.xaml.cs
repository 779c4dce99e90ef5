using System.Windows;
using System.Windows.Controls;
using uneX.Hurricane.Xaml.Custom.Windows;

// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    public partial class LoginWindow : CiWindow
    {
        /// <summary>
        /// Dialog with account and password fields; the only handler closes it, and it keeps no
        /// entered values.
        /// </summary>
        public LoginWindow()
        {
            InitializeComponent();
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}

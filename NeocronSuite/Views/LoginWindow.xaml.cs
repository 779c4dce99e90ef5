using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using NeocronSuite.ViewModels;
using uneX.Hurricane.Xaml.Custom.Windows;

// ReSharper disable once CheckNamespace
namespace NeocronSuite.Views
{
    public partial class LoginWindow : CiWindow
    {
        /// <summary>
        /// Dialog bound to a <see cref="LoginViewModel"/> (its DataContext): account, password and
        /// login mode go to the view model, and the dialog closes when the view model's IsOpen
        /// turns false after a successful login.
        /// </summary>
        public LoginWindow()
        {
            InitializeComponent();
            this.DataContextChanged += (s, e) =>
            {
                if (e.OldValue is LoginViewModel oldViewModel) oldViewModel.PropertyChanged -= ViewModel_PropertyChanged;
                if (e.NewValue is LoginViewModel newViewModel) newViewModel.PropertyChanged += ViewModel_PropertyChanged;
            };
            this.Closed += (s, e) => DataContext = null;
        }

        /// <summary>
        /// The login ends off the UI thread, so closing is handed to the dispatcher.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsOpen" && !((LoginViewModel)sender).IsOpen)
            {
                Dispatcher.BeginInvoke(Close);
            }
        }

        /// <summary>
        /// A PasswordBox can't be bound, so its text is handed to the view model here.
        /// </summary>
        private void PasswordBox_OnPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (DataContext is LoginViewModel viewModel) viewModel.Password = PasswordBox.Password;
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

    }
}

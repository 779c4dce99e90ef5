namespace NeocronSuite.Core.Views
{
    /// <summary>
    /// Lists the entries of its <see cref="ViewModels.UserChoice.UserChoiceViewModel"/> (its
    /// DataContext) with icon, name and editable description.
    /// </summary>
    public partial class UserChoiceView
    {
        public UserChoiceView()
        {
            InitializeComponent();
        }
    }
}

namespace NeocronSuite.Plugins.ContentEditor.Views
{
    /// <summary>
    /// Editor of an auto-balancing rule set; bound to a
    /// <see cref="ViewModels.BalancingRulesetEditorViewModel"/>.
    /// </summary>
    public partial class AutoBalancingRulesetEditorView
    {
        public AutoBalancingRulesetEditorView()
        {
            InitializeComponent();
        }
    }
}

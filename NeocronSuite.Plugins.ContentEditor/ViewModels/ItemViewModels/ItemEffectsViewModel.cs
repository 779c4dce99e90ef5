using Neocron.Pegasus.Data.Enums;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels.ItemViewModels
{
    /// <summary>
    /// One modification of an item by its target; PropertyDataTemplateSelector picks the editor by
    /// the target and picks again when the target changes.
    /// </summary>
    public class ItemEffectsViewModel : ViewModel<ItemEffectsViewModel>
    {
        private ModificationTargets _target;

        public ModificationTargets Target
        {
            get { return _target; }
            set
            {
                _target = value;
                Notify(nameof(Target));
            }
        }
    }
}

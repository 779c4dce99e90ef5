using System;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels.ItemViewModels
{
    /// <summary>
    /// One requirement slot of an item restriction: the target and factor properties named by the
    /// prefixes and the slot number (e.g. Target3/Factor3). Value holds the factor in the form
    /// that the target's editor template shows: a flag, an item type or a number.
    /// </summary>
    public class ItemRestrictionViewModel : ViewModel<ItemRestrictionViewModel>
    {
        private RequirementTargets _target;
        private object _value;

        public ItemRestrictionViewModel(ItemRestriction restriction, int slot, string targetPrefix, string valuePrefix)
        {
            DataObject = restriction;
            _target = (RequirementTargets)restriction.GetType().GetProperty(targetPrefix + slot).GetValue(restriction);
            _value = ConvertGetValue(_target, Convert.ToInt32(restriction.GetType().GetProperty(valuePrefix + slot).GetValue(restriction)));
        }

        /// <summary>
        /// The restriction this slot belongs to; every slot of an item shares it.
        /// </summary>
        public object DataObject { get; }

        public bool IsDirty { get; set; }

        /// <summary>
        /// Changing the target keeps the factor's number and shows it in the new target's form.
        /// </summary>
        public RequirementTargets Target
        {
            get { return _target; }
            set
            {
                var factor = (int)ConvertSetValue(_target, _value);
                _target = value;
                _value = ConvertGetValue(value, factor);
                IsDirty = true;
                Notify(nameof(Target));
                Notify(nameof(Value));
            }
        }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = value;
                IsDirty = true;
                Notify(nameof(Value));
            }
        }

        /// <summary>
        /// The factor to store for a value edited under the target: flags as 1 or 0, item types and
        /// numbers (also typed as text) as their number; anything else as 0.
        /// </summary>
        public object ConvertSetValue(RequirementTargets target, object value)
        {
            switch (value)
            {
                case bool flag:
                    return flag ? 1 : 0;
                case Enum enumValue:
                    return Convert.ToInt32(enumValue);
                case string text:
                    int number;
                    return int.TryParse(text, out number) ? number : 0;
                case null:
                    return 0;
                default:
                    return Convert.ToInt32(value);
            }
        }

        private static object ConvertGetValue(RequirementTargets target, int factor)
        {
            switch (target)
            {
                case RequirementTargets.ChassisByCategoryHasRequirement:
                case RequirementTargets.ItemByAbilityHasRequirement:
                    return factor != 0;
                case RequirementTargets.ItemByItemTypeHasRequirement:
                    return (ItemType)factor;
                default:
                    return factor;
            }
        }
    }
}

using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using NeocronSuite.Plugins.ContentEditor.Converter;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// One damage definition with its totals: instant damage, damage over time and the time until
    /// all of it has hit, taken from the definition's four damage slots.
    /// </summary>
    public class DamageSetupViewModel : ViewModel<DamageSetupViewModel>, IDamageInformationViewModel
    {
        private Damage _damageDefinition;
        private float _instantDamage;
        private float _dotDamage;
        private float _timeToReachDamage;
        private ImageSource _icon;

        public Damage DamageDefinition
        {
            get { return _damageDefinition; }
            private set
            {
                _damageDefinition = value;
                // Name and IsActive derive from the definition, so they are announced with it.
                Notify("DamageDefinition");
                Notify("Name");
                Notify("IsActive");
            }
        }

        public float InstantDamage
        {
            get { return _instantDamage; }
            private set
            {
                _instantDamage = value;
                Notify("InstantDamage");
            }
        }

        public float DotDamage
        {
            get { return _dotDamage; }
            private set
            {
                _dotDamage = value;
                Notify("DotDamage");
            }
        }

        /// <summary>
        /// Seconds until the slot that lasts longest has dealt its damage; 0 for instant damage.
        /// </summary>
        public float TimeToReachDamage
        {
            get { return _timeToReachDamage; }
            private set
            {
                _timeToReachDamage = value;
                Notify("TimeToReachDamage");
            }
        }

        /// <summary>
        /// Invariant culture keeps the name the same under any UI culture, e.g. "Damage 1200".
        /// </summary>
        public string Name => DamageDefinition == null ? null : "Damage " + DamageDefinition.Identifier.ToString(CultureInfo.InvariantCulture);

        public bool IsActive => DamageDefinition != null && DamageDefinition.IsActive;

        /// <summary>
        /// The icon of the damage type that deals the most.
        /// </summary>
        public ImageSource Icon
        {
            get { return _icon; }
            private set
            {
                _icon = value;
                Notify("Icon");
            }
        }

        public WeaponViewModel WeaponViewModel { get; set; }

        public string WeaponName => WeaponViewModel?.Name;

        /// <summary>
        /// A null damage keeps the current definition.
        /// </summary>
        public void UpdateFromDto(Damage damage)
        {
            if (damage == null)
                return;
            DamageDefinition = damage;
            RecalculateStuff();
        }

        /// <summary>
        /// Public so that a caller can refresh the totals after the definition's slots are edited
        /// in place; nothing here calls it on such a change.
        /// </summary>
        public void RecalculateStuff()
        {
            if (DamageDefinition == null)
                return;
            var d = DamageDefinition;
            var slots = new[]
            {
                new { Type = d.DamageType1, Value = d.DamageValue1, Duration = d.DamageDuration1 },
                new { Type = d.DamageType2, Value = d.DamageValue2, Duration = d.DamageDuration2 },
                new { Type = d.DamageType3, Value = d.DamageValue3, Duration = d.DamageDuration3 },
                new { Type = d.DamageType4, Value = d.DamageValue4, Duration = d.DamageDuration4 }
            };
            // A duration of zero or less counts as instant. Example: slots (10, 0 s), (5, 3 s) and
            // two empty ones give Instant 10, Dot 5 and a time of 3 s.
            InstantDamage = slots.Where(x => x.Duration <= 0).Sum(x => x.Value);
            DotDamage = slots.Where(x => x.Duration > 0).Sum(x => x.Value);
            // Slots with value 0 are skipped so that an empty slot's duration does not count;
            // DefaultIfEmpty gives 0 when all values are 0, where Max alone would throw.
            TimeToReachDamage = slots.Where(x => x.Value != 0).Select(x => x.Duration).DefaultIfEmpty(0).Max();
            // The sort is stable, so a tie goes to the earlier slot; when all values are 0, slot
            // 1's type gives the icon.
            var strongest = slots.OrderByDescending(x => x.Value).First();
            // "as" leaves Icon null when the converter returns anything other than an ImageSource.
            Icon = new DamageTargetToIconConverter().Convert((DamageTarget)strongest.Type, typeof(ImageSource), null, CultureInfo.InvariantCulture) as ImageSource;
        }
    }
}

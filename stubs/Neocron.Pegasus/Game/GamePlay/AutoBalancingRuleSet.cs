// Stand-in for the game data library Neocron.Pegasus (not to be had): the auto-balancing rule set (.ncabt, XML).
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;

namespace Neocron.Pegasus.Game.GamePlay
{
    /// <summary>
    /// Rules that balance the weapons of families; saved as XML by XmlSerializer.
    /// </summary>
    public class AutoBalancingRuleSet : INotifyPropertyChanged
    {
        private ObservableCollection<WeaponFamilyRuleSet> _weaponFamilyRuleSets = new ObservableCollection<WeaponFamilyRuleSet>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies when swapped, as the editor does between the full and the searched list.
        /// </summary>
        public ObservableCollection<WeaponFamilyRuleSet> WeaponFamilyRuleSets
        {
            get { return _weaponFamilyRuleSets; }
            set
            {
                _weaponFamilyRuleSets = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(WeaponFamilyRuleSets)));
            }
        }
    }

    /// <summary>
    /// The rules of the weapon family <see cref="TargetFamilyIdentifier"/>: a weapon template and its damage slots.
    /// </summary>
    public class WeaponFamilyRuleSet
    {
        public string FamilyName { get; set; }
        public int TargetFamilyIdentifier { get; set; }
        public Weapon WeaponTemplate { get; set; }
        public ObservableCollection<DamageSlot> DamageSlotSets { get; set; } = new ObservableCollection<DamageSlot>();
    }

    /// <summary>
    /// One damage slot of a family: a shot template and the damages it deals.
    /// </summary>
    public class DamageSlot
    {
        public int SlotId { get; set; }
        public Shot CustomShotTemplate { get; set; }
        public ObservableCollection<DamageRuleSet> DamageRuleSets { get; set; } = new ObservableCollection<DamageRuleSet>();
    }

    /// <summary>
    /// An instant damage of <see cref="Value"/> on <see cref="Target"/>.
    /// </summary>
    [XmlInclude(typeof(DoTDamageRuleSet))]
    public class DamageRuleSet
    {
        public DamageTarget Target { get; set; }
        public DamageHitEffect HitEffect { get; set; }
        public float Value { get; set; }
    }

    /// <summary>
    /// A damage over <see cref="Duration"/> seconds, with the temporary effect it puts on the player.
    /// </summary>
    public class DoTDamageRuleSet : DamageRuleSet
    {
        public PlayerTempEffectIdentifiers Effect { get; set; }
        public float Duration { get; set; }
    }
}

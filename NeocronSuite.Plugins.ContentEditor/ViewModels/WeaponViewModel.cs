using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using Neocron.Pegasus.Data.Enums;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    /// <summary>
    /// One weapon of the weapon editor with its item, its ammo and the damages that its ammo deals.
    /// </summary>
    public class WeaponViewModel : ViewModel<WeaponViewModel>
    {
        public WeaponViewModel(Weapon definition, Item item, AmmoListViewModel ammoList)
        {
            Definition = definition;
            Item = item;
            AmmoList = ammoList;
            foreach (var ammo in ammoList.AvailableAmmo)
            {
                ammo.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == "Damage")
                        Notify("Damages");
                };
            }
        }

        public Weapon Definition { get; }

        public Item Item { get; }

        public AmmoListViewModel AmmoList { get; }

        public int Identifier => Definition.Identifier;

        public string Name => Definition.Name;

        /// <summary>
        /// The damage of each ammo, in ammo order and each damage once, as seen from this weapon;
        /// built again on every read.
        /// </summary>
        public IEnumerable<IDamageInformationViewModel> Damages =>
            AmmoList.AvailableAmmo.Where(ammo => ammo.Damage?.DamageDefinition != null)
                .Select(ammo => ammo.Damage.DamageDefinition).Distinct()
                .Select(damage =>
                {
                    var damageViewModel = new DamageSetupViewModel { WeaponViewModel = this };
                    damageViewModel.UpdateFromDto(damage);
                    return damageViewModel;
                }).ToList();

        /// <summary>
        /// The export row of this weapon; its damage is the one of the first ammo.
        /// </summary>
        internal WeaponExportInformation GetExportInformation()
        {
            var damage = Damages.FirstOrDefault();
            return new WeaponExportInformation
            {
                Identifier = Identifier,
                Name = Name,
                TechLevel = Item?.TechLevel ?? 0,
                Type = ((WeaponTypeClass)Definition.WeaponType).ToString(),
                DamagePerShot = damage == null ? 0 : damage.InstantDamage + damage.DotDamage,
                TimeToReachDamage = damage == null ? string.Empty : damage.TimeToReachDamage.ToString("0.##", CultureInfo.InvariantCulture) + " s",
                ShotCount = Definition.ShotCount,
                ClipSize = Definition.ClipSize,
                ShotTime = Definition.ShotTime,
                ShotGap = Definition.ShotGap,
                AmmoUsePerShot = Definition.AmmoUsePerShot,
                StaminaUsePerShot = Definition.StaminaUsePerShot,
                PsiUsePerShot = Definition.PsiUsePerShot,
                AimSpeed = Definition.AimSpeed,
                MinTarget = Definition.MinTarget,
                MaxTarget = Definition.MaxTarget,
                Range = Definition.Range,
                UpThrow = Definition.UpThrow,
                IsRare = Definition.IsRare
            };
        }
    }
}

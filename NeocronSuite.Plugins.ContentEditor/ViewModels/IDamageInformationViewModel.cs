/*
 * Read-only contract for one damage entry: its definition, instant and over-time damage, time to
 * reach damage, display name, icon, active flag, owning weapon and name, plus a recalculation
 * call.
 */
using Neocron.Pegasus.Data.DefinitionDatabase.DefinitionDtos;
using NeocronSuite.Plugins.ContentEditor.ViewModels;
using System.Windows.Media;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public interface IDamageInformationViewModel
    {
        Damage DamageDefinition { get; }
        float InstantDamage { get; }
        float DotDamage { get; }
        float TimeToReachDamage { get; }
        string Name { get; }
        bool IsActive { get; }
        ImageSource Icon { get; }
        WeaponViewModel WeaponViewModel { get; }
        string WeaponName { get; }

        void RecalculateStuff();
    }
}

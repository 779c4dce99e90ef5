// Stand-in for the game data library Neocron.Pegasus (not to be had): the kinds of damage.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// The kind of a damage; FullDamage hits every kind.
    /// </summary>
    public enum DamageTarget
    {
        Force,
        Piercing,
        Fire,
        Energy,
        Xray,
        Poison,
        PSI,
        VHC,
        Unused,
        FullDamage
    }
}

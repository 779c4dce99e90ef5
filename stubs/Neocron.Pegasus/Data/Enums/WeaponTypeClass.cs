// Stand-in for the game data library Neocron.Pegasus (not to be had): the weapon classes.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// The class of a weapon or shot (values of this stand-in's own).
    /// </summary>
    public enum WeaponTypeClass
    {
        None,
        Melee,
        Pistol,
        Rifle,
        Shotgun,
        HeavyWeapon,
        Launcher,
        Psi
    }
}

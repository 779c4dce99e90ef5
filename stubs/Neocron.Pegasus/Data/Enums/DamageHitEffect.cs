// Stand-in for the game data library Neocron.Pegasus (not to be had): the effects of a hit.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// What a hit does besides its damage (values of this stand-in's own).
    /// </summary>
    public enum DamageHitEffect
    {
        None,
        Knockback,
        Stun,
        Blind
    }
}

// Stand-in for the game data library Neocron.Pegasus (not to be had): the targets of item requirements.
namespace Neocron.Pegasus.Data.Enums
{
    /// <summary>
    /// What an item requirement (ItemRestriction Target1..8) checks: a chassis, an item or a main skill; None marks an unused slot.
    /// </summary>
    public enum RequirementTargets
    {
        None,
        ChassisIdentifierHasRequirement,
        ChassisVariantIdentifierHasRequirement,
        ChassisByCategoryHasRequirement,
        ItemByIdentifierHasRequirement,
        ItemByItemTypeHasRequirement,
        ItemByAbilityHasRequirement,
        StrengthSkill,
        DexteritySkill,
        ConstitutionSkill,
        IntelligenceSkill,
        PsiSkill
    }
}

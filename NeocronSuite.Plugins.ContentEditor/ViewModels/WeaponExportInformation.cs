/*
 * Holds one weapon's figures as plain settable properties: a flat record with no behavior, and
 * nothing in it computes or checks the values.
 */
namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    internal class WeaponExportInformation
    {
        public int Identifier { get; set; }
        public string Name { get; set; }
        public int TechLevel { get; set; }
        public string Type { get; set; }
        public float DamagePerShot { get; set; }
        /// <summary>
        /// This value is text, unlike the numeric figures around it, so it holds whatever formatted
        /// value is assigned to it.
        /// </summary>
        public string TimeToReachDamage { get; set; }
        public int ShotCount { get; set; }
        public int ClipSize { get; set; }
        public float ShotTime { get; set; }
        public float ShotGap { get; set; }
        public int AmmoUsePerShot { get; set; }
        public int StaminaUsePerShot { get; set; }
        public float PsiUsePerShot { get; set; }
        public float AimSpeed { get; set; }
        public float MinTarget { get; set; }
        public float MaxTarget { get; set; }
        public float Range { get; set; }
        public float UpThrow { get; set; }
        public bool IsRare { get; set; }
    }
}

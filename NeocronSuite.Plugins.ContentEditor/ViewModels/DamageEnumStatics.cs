/*
 * Fills three observable collections once, in the static constructor. Each collection holds every
 * defined value of one enum, in the order Enum.GetValues returns them. Editors assign these
 * instances directly rather than building their own lists.
 */
using System;
using System.Collections.ObjectModel;
using Neocron.Pegasus.Data.Enums;

namespace NeocronSuite.Plugins.ContentEditor.ViewModels
{
    public static class DamageEnumStatics
    {
        static DamageEnumStatics()
        {
            DamageTargets = new ObservableCollection<DamageTarget>();
            foreach (var damageTarget in Enum.GetValues(typeof(DamageTarget)))
            {
                DamageTargets.Add((DamageTarget)damageTarget);
            }
            TempEffects = new ObservableCollection<PlayerTempEffectIdentifiers>();
            foreach (var effectIdentifiers in Enum.GetValues(typeof(PlayerTempEffectIdentifiers)))
            {
                TempEffects.Add((PlayerTempEffectIdentifiers)effectIdentifiers);
            }
            HitEffects = new ObservableCollection<DamageHitEffect>();
            foreach (var hitEffect in Enum.GetValues(typeof(DamageHitEffect)))
            {
                HitEffects.Add((DamageHitEffect)hitEffect);
            }
        }

        /// <summary>
        /// The setters are public, so assigning a new collection replaces it for every later
        /// reader.
        /// </summary>
        public static ObservableCollection<PlayerTempEffectIdentifiers> TempEffects { get; set; }
        public static ObservableCollection<DamageTarget> DamageTargets { get; set; }
        public static ObservableCollection<DamageHitEffect> HitEffects { get; set; }
    }
}

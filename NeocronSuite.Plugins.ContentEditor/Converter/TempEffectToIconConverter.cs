/*
 * Maps a player temporary-effect enum value to an icon image for WPF data binding, loading the
 * image from resources in this class's own assembly under /Assets/Icons/Damages. Convert groups
 * the d01, set09 and set15 members of each effect family onto one icon path, and several families
 * share the same picture. A null input or one of another type yields null. An enum value with no
 * listed case gets the generic fulldamage.png icon. The class holds no state, each Convert call
 * requests its image from ImageSourceHelper afresh, and ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Data;
using Neocron.Pegasus.Data.Enums;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.Converter {
	/// <summary>
	/// Stateless one-way converter, so one instance can serve any number of bindings. Because the
	/// class is not sealed and lookups use GetType().Assembly, a subclass defined in another
	/// assembly would resolve the icon paths against that assembly instead.
	/// </summary>
	public class TempEffectToIconConverter : IValueConverter {
		/// <summary>
		/// The result is chosen by a single switch on the enum value, and every branch returns an
		/// image object from ImageSourceHelper.GetResourceImage. Null is returned only by the guard
		/// below, and targetType, parameter and culture are never read.
		/// </summary>
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
			// The exact runtime type must match, so a boxed int with the same numeric value
			// returns null rather than reaching the fallback icon. Null input also returns null,
			// which leaves the bound image empty instead of showing fulldamage.png.
			if(value == null || value.GetType() != typeof(PlayerTempEffectIdentifiers)) return null;
			// Cases are stacked fall-through labels, so adding a new variant of an existing effect
			// only needs another label above the matching return.
			switch((PlayerTempEffectIdentifiers)value) {
				// Energy, fire, poison and xray boosts each have their own icon in the Damages
				// folder itself, while the effect groups further down use the Effects subfolder.
				case PlayerTempEffectIdentifiers.DamageBoostEnergyd01:
				case PlayerTempEffectIdentifiers.DamageBoostEnergyset09:
				case PlayerTempEffectIdentifiers.DamageBoostEnergyset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/energy.png");
				case PlayerTempEffectIdentifiers.DamageBoostFired01:
				case PlayerTempEffectIdentifiers.DamageBoostFireset09:
				case PlayerTempEffectIdentifiers.DamageBoostFireset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/fire.png");
				case PlayerTempEffectIdentifiers.DamageBoostPoisond01:
				case PlayerTempEffectIdentifiers.DamageBoostPoisonset09:
				case PlayerTempEffectIdentifiers.DamageBoostPoisonset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/poison.png");
				case PlayerTempEffectIdentifiers.DamageBoostXrayd01:
				case PlayerTempEffectIdentifiers.DamageBoostXrayset09:
				case PlayerTempEffectIdentifiers.DamageBoostXrayset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/xray.png");
				// Energy and fire absorbers are kept as separate groups but return the same
				// absorber.png, and the protector, booster, deflector and freeze pairs below
				// follow the same pattern. Changing one of a pair's paths gives that element its
				// own icon without touching the other.
				case PlayerTempEffectIdentifiers.DamageAbsorberEnergyd01:
				case PlayerTempEffectIdentifiers.DamageAbsorberEnergyset09:
				case PlayerTempEffectIdentifiers.DamageAbsorberEnergyset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/absorber.png");
				case PlayerTempEffectIdentifiers.DamageAbsorberFired01:
				case PlayerTempEffectIdentifiers.DamageAbsorberFireset09:
				case PlayerTempEffectIdentifiers.DamageAbsorberFireset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/absorber.png");
				case PlayerTempEffectIdentifiers.DamageProtectorEnergyd01:
				case PlayerTempEffectIdentifiers.DamageProtectorEnergyset09:
				case PlayerTempEffectIdentifiers.DamageProtectorEnergyset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/protector.png");
				case PlayerTempEffectIdentifiers.DamageProtectorFired01:
				case PlayerTempEffectIdentifiers.DamageProtectorFireset09:
				case PlayerTempEffectIdentifiers.DamageProtectorFireset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/protector.png");
				case PlayerTempEffectIdentifiers.DamageContaminationPoisond01:
				case PlayerTempEffectIdentifiers.DamageContaminationPoisonset09:
				case PlayerTempEffectIdentifiers.DamageContaminationPoisonset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/contamination.png");
				// Phys and Myst boosters both resolve to damageboost.png, and the Myst and Phys
				// deflectors below share deflector.png.
				case PlayerTempEffectIdentifiers.DamageBoosterPhysd01:
				case PlayerTempEffectIdentifiers.DamageBoosterPhysset09:
				case PlayerTempEffectIdentifiers.DamageBoosterPhysset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/damageboost.png");
				case PlayerTempEffectIdentifiers.DamageBoosterMystd01:
				case PlayerTempEffectIdentifiers.DamageBoosterMystset09:
				case PlayerTempEffectIdentifiers.DamageBoosterMystset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/damageboost.png");
				case PlayerTempEffectIdentifiers.DamageDeflectorMystd01:
				case PlayerTempEffectIdentifiers.DamageDeflectorMystset09:
				case PlayerTempEffectIdentifiers.DamageDeflectorMystset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/deflector.png");
				case PlayerTempEffectIdentifiers.DamageDeflectorPhysd01:
				case PlayerTempEffectIdentifiers.DamageDeflectorPhysset09:
				case PlayerTempEffectIdentifiers.DamageDeflectorPhysset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/deflector.png");
				case PlayerTempEffectIdentifiers.DamageFreezeFired01:
				case PlayerTempEffectIdentifiers.DamageFreezeFireset09:
				case PlayerTempEffectIdentifiers.DamageFreezeFireset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/freeze.png");
				// The first energy freeze label is named DamageFreezeEnergyd013, not d01. Any
				// renaming has to be matched in the enum.
				case PlayerTempEffectIdentifiers.DamageFreezeEnergyd013:
				case PlayerTempEffectIdentifiers.DamageFreezeEnergyset09:
				case PlayerTempEffectIdentifiers.DamageFreezeEnergyset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/freeze.png");
				case PlayerTempEffectIdentifiers.DamageHealsd01:
				case PlayerTempEffectIdentifiers.DamageHealset09:
				case PlayerTempEffectIdentifiers.DamageHealset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/heal.png");
				// Sturgeon effects reuse heal.png, so in the editor they look identical to the
				// heal group above.
				case PlayerTempEffectIdentifiers.DamageSturgeond01:
				case PlayerTempEffectIdentifiers.DamageSturgeonset09:
				case PlayerTempEffectIdentifiers.DamageSturgeonset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/heal.png");
				// The Naniteenergy and plain Nanite families are told apart here, with
				// nanites-energy.png and nanites.png respectively.
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-energy.png");
				case PlayerTempEffectIdentifiers.DamageNanited01:
				case PlayerTempEffectIdentifiers.DamageNaniteset09:
				case PlayerTempEffectIdentifiers.DamageNaniteset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites.png");
				// The x suffix picks the element-specific nanite icon: x1 fire, x2 force, x3
				// piercing, x5 poison, x6 xray, x7 heal. There is no x4 label, so a member with
				// that suffix would get the fallback icon.
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01x1:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09x1:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15x1:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-fire.png");
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01x2:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09x2:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15x2:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-force.png");
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01x3:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09x3:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15x3:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-piercing.png");
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01x5:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09x5:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15x5:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-poison.png");
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01x6:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09x6:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15x6:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-xray.png");
				case PlayerTempEffectIdentifiers.DamageNaniteenergyd01x7:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset09x7:
				case PlayerTempEffectIdentifiers.DamageNaniteenergyset15x7:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/nanites-heal.png");
				// The stealth icon covers four members: the three damage variants plus the
				// skill-based SkillEffectHexStealth.
				case PlayerTempEffectIdentifiers.DamageStealthd013:
				case PlayerTempEffectIdentifiers.DamageStealthset09:
				case PlayerTempEffectIdentifiers.DamageStealthset15:
				case PlayerTempEffectIdentifiers.SkillEffectHexStealth:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/stealth.png");
				case PlayerTempEffectIdentifiers.DamageTruesightd01:
				case PlayerTempEffectIdentifiers.DamageTruesightset09:
				case PlayerTempEffectIdentifiers.DamageTruesightset15:
				return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/Effects/truesight.png");
			}
			// Reached by any enum member without a case, including numeric values cast to the enum
			// that match no named member, e.g. a value read from data that the enum does not
			// define.
			return ImageSourceHelper.GetResourceImage(GetType().Assembly, "/Assets/Icons/Damages/fulldamage.png");
		}

		/// <summary>
		/// Throws on every call, so bindings using this converter must be OneWay or OneTime. A
		/// TwoWay binding would throw when the target tries to write back.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
			throw new NotImplementedException();
		}
	}
}

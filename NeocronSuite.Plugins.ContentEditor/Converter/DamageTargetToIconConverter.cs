/*
 * Picks the icon for a DamageTarget value from this assembly's resources. Null, or any value whose
 * runtime type is not exactly DamageTarget, gives null. FullDamage and any value without its own
 * case share the fulldamage icon. ConvertBack throws, so the converter suits one-way bindings
 * only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Neocron.Pegasus.Data.Enums;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.Converter
{
    public class DamageTargetToIconConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value , Type targetType , object parameter , CultureInfo culture)
        {
            // The exact type check means a boxed int or another enum gives null and never reaches
            // the cast below.
            if( value == null || value.GetType() != typeof(DamageTarget) )
            {
                return null;
            }

            switch( ( DamageTarget )value )
            {
                case DamageTarget.Energy:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                         "/Assets/Icons/Damages/energy.png" );

                case DamageTarget.Fire:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/fire.png" );
                    case DamageTarget.Force:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/force.png" );
                case DamageTarget.Piercing:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/piercing.png" );
                case DamageTarget.Poison:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/poison.png" );
                case DamageTarget.Xray:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/xray.png" );
                case DamageTarget.VHC:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/vhc.png" );
                case DamageTarget.PSI:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/psi.png" );
                case DamageTarget.Unused:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/unused.png" );
                // Also catches any number cast to DamageTarget that has no named case above.
                case DamageTarget.FullDamage:
                default:
                    return ImageSourceHelper.GetResourceImage(
                        GetType().Assembly ,
                        "/Assets/Icons/Damages/fulldamage.png" );
            }
        }

        public object ConvertBack(object value , Type targetType , object parameter , CultureInfo culture)
        {
            // Called only by bindings that write back to the source, and it throws there.
            throw new NotImplementedException();
        }

        #endregion
    }
}

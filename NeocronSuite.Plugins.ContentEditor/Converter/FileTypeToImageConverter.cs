/*
 * Turns a file extension string such as ".DDS" into an icon, ignoring case. ".bmp" and every
 * unknown extension get the bmp icon, null gives null, and a value that is not a string throws at
 * the cast. Unlike the damage converter, it loads images through the overload without an assembly
 * argument.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using uneX.Hurricane.Xaml;

namespace NeocronSuite.Plugins.ContentEditor.Converter
{
    public class FileTypeToImageConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert( object value , Type targetType , object parameter , CultureInfo culture )
        {
            if( value == null )
                return null;

            switch( ( ( string ) value ).ToLower() )
            {
                case ".bmp":
                    return ImageSourceHelper.GetResourceImage(
                        "Assets/FileTypes/bmp_32.png" );

                case ".dds":
                    return ImageSourceHelper.GetResourceImage(
                        "Assets/FileTypes/dds_32.png" );

                default:
                    return ImageSourceHelper.GetResourceImage(
                        "Assets/FileTypes/bmp_32.png" );
            }
        }

        public object ConvertBack( object value , Type targetType , object parameter , CultureInfo culture )
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}

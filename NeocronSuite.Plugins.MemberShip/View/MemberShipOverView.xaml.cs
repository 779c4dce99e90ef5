using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;

namespace NeocronSuite.Plugins.MemberShip.View
{
    /// <summary>
    /// The membership pane: the rows of MainViewModel.MemberShipDetails, grouped by category.
    /// </summary>
    public partial class MemberShipOverView : UserControl
    {
        public MemberShipOverView()
        {
            InitializeComponent();
        }
    }

    /// <summary>
    /// One property of a record: its [Category], its [DisplayName] and its value.
    /// </summary>
    public class MemberShipDetailRow
    {
        public string Category { get; set; }
        public string Label { get; set; }
        public object Value { get; set; }
    }

    /// <summary>
    /// Turns a record into its rows, grouped by category in the order of its properties; a list of
    /// lines (the user log) becomes one value with a line each. Null stays null.
    /// </summary>
    public class MemberShipDetailRowsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return null;

            var rows = new ListCollectionView(TypeDescriptor.GetProperties(value).Cast<PropertyDescriptor>()
                .Select(property => new MemberShipDetailRow
                {
                    Category = property.Category,
                    Label = property.DisplayName,
                    Value = property.GetValue(value) is IEnumerable<string> lines
                        ? string.Join(Environment.NewLine, lines)
                        : property.GetValue(value)
                }).ToList());
            rows.GroupDescriptions.Add(new PropertyGroupDescription("Category"));
            return rows;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

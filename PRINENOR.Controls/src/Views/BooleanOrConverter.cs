/*
 * Combines the values of a WPF multi-binding into one boolean that is true when any value is a
 * boolean true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PRINENOR.Controls.Views
{
    public class BooleanOrConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values that are not booleans, such as null, count as false, so an empty array gives
            // false.
            foreach (var value in values)
                if (value is bool && (bool)value)
                    return true;

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

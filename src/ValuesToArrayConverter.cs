using System;
using System.Windows.Data;

namespace Timeline
{
    /// <summary>
    /// Hands the bound values on as one object[], for the commands that take several parameters.
    /// </summary>
    public class ValuesToArrayConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The binding may reuse its array, so a copy is handed on.
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

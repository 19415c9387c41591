/*
 * Negates a bound boolean, so true becomes false and false becomes true.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Reanimator.Welrevex.UI.Utils.Converters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class InverseBoolConverter : IValueConverter
    {
        public object Convert(object          value,    
                              Type            targetType, 
                              object          parameter,
                              CultureInfo     culture)
        {
            if (value is bool b)
            {
                return !b;
            }

            // Null or non-boolean input gives false rather than an exception.
            return false;
        }

        public object ConvertBack(object          value,    
                                  Type            targetType, 
                                  object          parameter,
                                  CultureInfo     culture)
        {
            return value;
        }
    }
}

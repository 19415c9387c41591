/*
 * Formats an integer duplicate count as a repeat marker such as X3, where the count excludes the
 * first occurrence.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Reanimator.Welrevex.UI.Utils.Converters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class MessageDuplicateConverter : IValueConverter
    {
        public object Convert(object          value, 
                              Type            targetType, 
                              object          parameter,
                              CultureInfo     culture)
        {
            if (value is int duplicates && 
                duplicates > 0)
            {
                // The count holds only the extra copies, so one is added: 2 duplicates means 3
                // occurrences and yields "X3".
                return "X" + (duplicates + 1);
            }

            // Zero, negative or non-integer values yield an empty string, so nothing is shown for
            // a single occurrence.
            return string.Empty;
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

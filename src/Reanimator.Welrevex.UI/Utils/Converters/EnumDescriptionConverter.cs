/*
 * Produces display text for any enum value bound in the UI. It uses the text of a
 * DescriptionAttribute on the enum member when present and the member name otherwise. Conversion
 * is one way only: converting back yields an empty string.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Windows.Data;
using Reanimator.Welrevex.Domain.Enums;


namespace Reanimator.Welrevex.UI.Utils.Converters
{
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class EnumDescriptionConverter : IValueConverter
    {
        private string GetEnumDescription(Enum enumObj)
        {

            // Finds the enum member's field by the value's name through reflection and reads its
            // custom attributes, excluding inherited ones.
            var attributes = enumObj.GetType()
                                    .GetField(enumObj.ToString())
                                    .GetCustomAttributes(false);

            if (attributes.Length == 0)
            {
                return enumObj.ToString();
            }
            
            // Only the first attribute is examined; if it is not a DescriptionAttribute, the
            // result is null.
            var attrib = attributes[0] as DescriptionAttribute;

            return attrib?.Description;
        }

        object IValueConverter.Convert(object          value, 
                                       Type            targetType, 
                                       object          parameter,
                                       CultureInfo     culture)
        {
            var myEnum = (Enum)value;
            var description = GetEnumDescription(myEnum);

            return description;
        }

        object IValueConverter.ConvertBack(object          value,
                                           Type            targetType,
                                           object          parameter,
                                           CultureInfo     culture)
        {
            return string.Empty;
        }
    }
}

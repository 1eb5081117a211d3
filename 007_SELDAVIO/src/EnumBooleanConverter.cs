/*
 * Lets a boolean binding stand for one enum member: Convert reports whether the bound value equals
 * the member named by the string parameter, and ConvertBack parses that name into the target enum
 * type. A missing parameter or an undefined value yields DependencyProperty.UnsetValue.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Seldavio
{
    public class EnumBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter as string;
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            if (value == null || !Enum.IsDefined(value.GetType(), value))
            {
                return DependencyProperty.UnsetValue;
            }

            // Enum.Parse throws if the parameter names no member of the value's enum type.
            return Enum.Parse(value.GetType(), parameterString).Equals(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            var parameterString = parameter as string;
            if (parameterString == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // The returned member depends only on the parameter, not on the incoming value.
            return Enum.Parse(targetType, parameterString);
        }
    }
}

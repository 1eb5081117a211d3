/*
 * Maps a bool to an opacity, with true giving 1 and false giving 0.5. The combo box uses this to
 * dim disabled entries, and a value that is not a bool fails the cast.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Seldavio.UI.Wpf.Controls;

public sealed class BooleanToOpacityConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return (bool)value ? 1d : 0.5;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return new NotImplementedException();
    }
}

/*
 * Binding converter that multiplies a double by a factor given as the converter parameter string;
 * for example value 10 with parameter "0.5" gives 5.0. Converting back is not supported.
 */
using Seldavio.Toolbox.WorkInProgress;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Seldavio
{
    [Remove("Kan bara se att denna refereras från CommonStyles, osäker på om den går att ta bort")]
    public class DoubleConverter : IValueConverter
    {
        [RefactorNote("om man skickar in något som inte kan castas till double här så kommer det att smälla")]
        public object Convert(object value, System.Type targetType,
                    object parameter, CultureInfo culture)
        {
            // The value must be a boxed double and the parameter a string; the parameter is parsed
            // with invariant culture, so the decimal separator is always a dot.
            double val = (double)value;
            double param = double.Parse((string)parameter, CultureInfo.InvariantCulture.NumberFormat);
            
            return val * param;
        }
        public object ConvertBack(object value, Type targetType,
                    object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}

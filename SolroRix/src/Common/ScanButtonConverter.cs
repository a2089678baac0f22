/*
 * Turns a boolean binding value into a WPF Visibility, with the converter parameter choosing
 * whether true means shown or hidden; conversion runs one way only.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SolroRix.Common
{
    public class ScanButtonConverter : IValueConverter
    {
        #region IValueConverter Members
        public object Convert(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            if (parameter != null && value != null)
            {
                string param = parameter.ToString();
                //return visible if parameter is 0 and value is false 
                //return visible if parameter is 1 and value is true
                if (param == "0")
                {
                    // Parameter "0" inverts the value, so true collapses and false shows; a value
                    // that is not a bool throws at the cast.
                    return (bool)value ? Visibility.Collapsed : Visibility.Visible;
                }
                else if (param == "1")
                {
                    return (bool)value ? Visibility.Visible : Visibility.Collapsed;
                }
            }
            // A null value, a null parameter or any parameter other than "0" or "1" yields null
            // instead of a Visibility.
            return null;
        }


        public object ConvertBack(object value, Type targetType, object parameter,System.Globalization.CultureInfo culture)
        {
            // A TwoWay binding would throw here.
            throw new NotSupportedException();
        }

        #endregion
    }
}

/*
 * Converts between bool and WPF Visibility for bindings. True shows an element and false collapses
 * it. ConvertBack maps Visible to true and both Hidden and Collapsed to false.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Talrolor.Converters
{
    /// <summary>
    /// True => visible || false => collapsed
    /// </summary>
    public class BoolToVisibilityConverter : IValueConverter
    {


        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                // A null or non-bool value makes this unboxing throw. The catch turns that into
                // Collapsed, so an unset or mistyped binding hides the element.
                bool conditionApproved = (bool)value;

                if (conditionApproved == true)
                    return Visibility.Visible;

                else if (conditionApproved == false)
                    return Visibility.Collapsed;


                return Visibility.Visible;
                ;
            }
            catch (Exception e)
            {
                return Visibility.Collapsed;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            try
            {
                // Likewise, any value that isn't a Visibility lands in the catch and yields false.
                Visibility conditionApproved = (Visibility)value;

                if (conditionApproved == Visibility.Visible)
                    return true;

                else if (conditionApproved == Visibility.Hidden || conditionApproved == Visibility.Collapsed)
                    return false;


                return true;
                ;
            }
            catch (Exception e)
            {
                return false;
            }

        }

    }
}

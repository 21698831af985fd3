using System;
using System.Globalization;
using System.Windows.Data;

namespace WeldeFen.ConcreteColumn.Frontend.Views
{
    /// <summary>
    /// Lets the circle radio button show and set UseRectangleColumn as its opposite; only the button
    /// being checked writes back.
    /// </summary>
    public class InverseBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? false : Binding.DoNothing;
        }
    }
}

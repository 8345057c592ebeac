/*
 * Converts a Color into a new SolidColorBrush for bindings, and back again; any other value gives
 * null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AutoCorrelatorGUI.Utility
{
    /// <summary>
    /// Paints with a well's colour.
    /// </summary>
    public class ColorToBrushConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is Color color ? new SolidColorBrush(color) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Brushes other than SolidColorBrush, and null, convert back to null.
            return (value as SolidColorBrush)?.Color;
        }
    }
}

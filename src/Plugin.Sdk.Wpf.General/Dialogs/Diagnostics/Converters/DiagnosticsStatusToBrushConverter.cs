/*
 * Colors a diagnostic status for one-way WPF bindings: true paints green, false paints red, and
 * any other value, such as null before a result exists, paints yellow.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Plugin.Sdk.Wpf.Dialogs.Diagnostics.Converters
{
    /// <summary>
    /// Конвертер статуса прохождения диагностики в цвет
    /// </summary>
    public class DiagnosticsStatusToBrushConverter:IValueConverter
    {
        private readonly Color _red = Color.FromRgb(237, 88, 1);
        private readonly Color _green = Color.FromRgb(112, 185, 108);
        private readonly Color _yellow = Color.FromRgb(255, 168, 0);

        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Each call builds a new SolidColorBrush from the stored colors, so items never share
            // a returned brush instance.
            if (value is bool result)
            {
                if (result)
                    return new SolidColorBrush(_green);

                return new SolidColorBrush(_red);
            }

            return new SolidColorBrush(_yellow);
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => DependencyProperty.UnsetValue;
    }
}

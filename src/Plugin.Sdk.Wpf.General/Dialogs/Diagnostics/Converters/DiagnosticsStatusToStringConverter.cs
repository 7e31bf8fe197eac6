/*
 * Turns a diagnostic status into text for one-way WPF bindings: true becomes "Успех" and false
 * becomes "Ошибка".
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace Plugin.Sdk.Wpf.Dialogs.Diagnostics.Converters
{
    /// <summary>
    /// Конвертер статуса прохождения диагностики в строку
    /// </summary>
    public class DiagnosticsStatusToStringConverter : IValueConverter
    {
        /// <inheritdoc />
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            if (value is bool result)
            {
                if (result)
                    return "Успех";

                return "Ошибка";
            }

            // For non-bool input, such as null while a check is pending, returning UnsetValue
            // makes WPF use the binding's FallbackValue or the target's default instead of text.
            return DependencyProperty.UnsetValue;
        }

        /// <inheritdoc />
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture) =>
            DependencyProperty.UnsetValue;
    }
}

/*
 * Spreads a PIN code out for display with a single space between its characters. Convert and
 * TryConvert apply this to strings and return other values unchanged, reporting failure.
 */
using System;
using System.Linq;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters.Presenters
{
    /// <summary>
    /// Отображение PIN кода
    /// </summary>
    public class PinCodePresenter : IBindingTypeConverter, IEnableLogger
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public PinCodePresenter()
        {
        }

        /// <summary>
        /// Форматирование PIN кода
        /// </summary>
        /// <param name="value">Исходная строка</param>
        /// <returns>Результирующая строка</returns>
        public static string FormatPinCodeNumber(string value) =>
            string.Join(" ", value.ToArray());

        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            if (fromType == typeof(string) && toType == typeof(string))
                return 100;
            return 0;
        }

        /// <inheritdoc />
        public string Convert(string pin)
        {
            if (TryConvert(pin, typeof(string), null, out var result))
                return (string)result;
            // Only null reaches this fallback, because any non-null string converts successfully.
            return pin;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType,
            object conversionHint, out object result)
        {
            if (from is string inputString)
            {
                // For example, "1234" becomes "1 2 3 4", and an empty string stays empty because
                // there is nothing to join.
                result = FormatPinCodeNumber(inputString);
                return true;
            }

            result = from;
            return false;
        }
    }
}

/*
 * Masks text for display by replacing every character with an asterisk, so the length stays the
 * same. Convert and TryConvert apply FormatPassword to strings and hand any other value back
 * unchanged, reporting failure.
 */
using System;
using System.Linq;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters.Presenters
{
    /// <summary>
    /// Отображение пароля
    /// </summary>
    public class PasswordPresenter : IBindingTypeConverter, IEnableLogger
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public PasswordPresenter()
        {
        }

        /// <summary>
        /// Форматирование значения
        /// </summary>
        /// <param name="value">Исходная строка</param>
        /// <returns>Результирующая строка</returns>
        public static string FormatPassword(string value) =>
            new(value.Select((c) => '*').ToArray());

        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            if (fromType == typeof(string) && toType == typeof(string))
                return 100;
            return 0;
        }
       
        /// <inheritdoc />
        public string Convert(string text)
        {
            if (TryConvert(text, typeof(string), null, out var result))
                return (string)result;
            // Only null reaches this fallback, because every non-null string converts; null comes
            // back as null and never reaches FormatPassword.
            return text;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType,
            object conversionHint, out object result)
        {
            if (from is string inputString)
            {
                // Masking counts UTF-16 chars, so "abc" becomes "***", and a character stored as a
                // surrogate pair shows as two asterisks.
                result = FormatPassword(inputString);
                return true;
            }

            result = from;
            return false;
        }
    }
}

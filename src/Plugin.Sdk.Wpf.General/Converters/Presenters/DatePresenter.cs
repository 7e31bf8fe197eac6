/*
 * Formats date text for display as day.month.year and turns anything unparseable into a fixed
 * underscore placeholder. Convert and the ReactiveUI TryConvert entry point both send string input
 * through FormatDate, and any other value comes back unchanged.
 */
using System;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters.Presenters
{
    /// <summary>
    /// Отображение даты
    /// </summary>
    public class DatePresenter : IBindingTypeConverter, IEnableLogger
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public DatePresenter()
        {
        }

        /// <summary>
        /// Форматирование значения
        /// </summary>
        /// <param name="value">Исходная строка</param>
        /// <returns>Результирующая строка</returns>
        public static string FormatDate(string value)
        {
            // Null is treated as empty text, which fails parsing and so produces the placeholder
            // instead of throwing.
            value ??= string.Empty;
            // DateTime.TryParse follows the current culture, so the same text can parse
            // differently under other regional settings.
            if (DateTime.TryParse(value, out var date))
                return date.ToString("dd.MM.yyyy");
            return "__.__.____";
        }

        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            if (fromType == typeof(string) && toType == typeof(string))
                return 100;
            return 0;
        }

        /// <inheritdoc />
        public string Convert(string date)
        {
            if (TryConvert(date, typeof(string), null, out var result))
                return (string)result;
            // Only null reaches this line, because it fails the string pattern in TryConvert, so
            // Convert(null) returns null rather than the placeholder.
            return date;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType, 
            object conversionHint, out object result)
        {
            if (from is string inputString)
            {
                result = FormatDate(inputString);
                return true;
            }

            result = from;
            return false;
        }
    }
}

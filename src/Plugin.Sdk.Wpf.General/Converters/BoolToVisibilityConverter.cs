using System;
using System.Windows;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>
    /// Конвертер для преобразования логического значения в тип видимости
    /// </summary>
    public class BoolToVisibilityConverter : IBindingTypeConverter, IEnableLogger
    {
        /// <summary>
        /// Конструктор по умолчанию
        /// </summary>
        public BoolToVisibilityConverter()
        {
            Not = false;
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="not">Результат видимости в инверсном значении</param>
        public BoolToVisibilityConverter(bool not)
        {
            Not = not;
        }

        /// <summary>
        /// Инверсия вывода
        /// </summary>
        public bool Not { get; set; }

        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            if (fromType == typeof(bool) && toType == typeof(Visibility))
                return 100;

            return 0;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType, object conversionHint,
            out object result)
        {
            if (from is bool value)
            {
                // XOR with Not flips the mapping: with Not set, true gives Hidden and false gives
                // Visible. Hidden keeps the element's layout space, unlike Collapsed.
                result = value ^ Not ? Visibility.Visible : Visibility.Hidden;
                return true;
            }

            // Non-bool input, including null, reports failure; the out value is Visible.
            result = Visibility.Visible;
            return false;
        }
    }
}

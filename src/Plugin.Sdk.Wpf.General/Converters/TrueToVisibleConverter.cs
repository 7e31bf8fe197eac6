/*
 * Maps true to Visible and false to Hidden for ReactiveUI bool-to-Visibility bindings, the reverse
 * of TrueToHiddenConverter. A hidden element still takes up layout space.
 */
using System;
using System.Windows;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>
    /// Конвертер для привода логического значения к видимости
    /// </summary>
    public class TrueToVisibleConverter : IBindingTypeConverter, IEnableLogger
    {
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
                result = value ? Visibility.Visible : Visibility.Hidden;
                return true;
            }

            // On non-bool input the conversion fails and the result defaults to Hidden, the
            // opposite default from TrueToHiddenConverter.
            result = Visibility.Hidden;
            return false;
        }
    }
}

/*
 * Maps true to Hidden and false to Visible for ReactiveUI bool-to-Visibility bindings. Hidden
 * keeps the element's layout space, unlike Collapsed.
 */
using System;
using System.Windows;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters
{
    /// <summary>
    /// Конвертер для привода логического значения к виду скрытия
    /// </summary>
    public class TrueToHiddenConverter : IBindingTypeConverter, IEnableLogger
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
                result = value ? Visibility.Hidden : Visibility.Visible;
                return true;
            }

            // Non-bool input, including null, reports failure and leaves Visible as the result.
            result = Visibility.Visible;
            return false;
        }
    }
}

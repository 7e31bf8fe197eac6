/*
 * Wraps a delegate as a ReactiveUI binding converter that casts the source to T and returns the
 * delegate's result.
 */
using System;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters
{
    /// <inheritdoc />
    public class UniversalConverter<T, TResult> : IBindingTypeConverter, IEnableLogger
    {
        private readonly Func<T, TResult>  _func;
        
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="func">Функция конвертации</param>
        public UniversalConverter(Func<T, TResult> func)
        {
            _func = func;
        }
        
        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            // Scores every type pair at 100 without checking T or TResult.
            return 100;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType, object conversionHint,
            out object result)
        {
            // The cast throws InvalidCastException when from is not a T, and null throws when T is
            // a non-nullable value type; this method never reports failure.
            result = _func((T)from);
            return true;
        }
    }
}

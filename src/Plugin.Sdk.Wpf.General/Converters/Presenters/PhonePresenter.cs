/*
 * Formats a phone number for display. It strips non-digits and looks for the longest leading
 * country code, four digits down to one, that PhoneCountryCodeValidator accepts. It then splits
 * the remaining digits into groups whose sizes depend on the code length. If no prefix passes, the
 * first digit becomes the code. Convert and TryConvert send strings through FormatPhoneNumber and
 * return other values unchanged.
 */
using System;
using System.Linq;
using Plugin.Sdk.Wpf.Validators;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Converters.Presenters
{
    /// <summary>
    /// Отображение телефонного номера
    /// </summary>
    public class PhonePresenter : IBindingTypeConverter, IEnableLogger
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public PhonePresenter()
        {
        }

        /// <summary>
        /// Форматирование значения
        /// </summary>
        /// <param name="value">Исходная строка</param>
        /// <returns>Результирующая строка</returns>
        public static string FormatPhoneNumber(string value)
        {
            value ??= string.Empty;
            var validator = new PhoneCountryCodeValidator();
            // The twelve trailing spaces keep every Substring below in range, since the widest
            // split reads twelve characters. Empty or short input therefore yields groups padded
            // with blanks instead of throwing.
            var input = new string(value.Where(char.IsDigit).ToArray()) + "            ";
            var phone = string.Empty;
            var format = "+{0} {1} {2} {3} {4}";

            // Longer prefixes are tried first, so a valid four-digit code wins over a shorter
            // prefix that would also validate.
            for (var i = 4; i > 0; i--)
            {
                var code = input.Substring(0, i);
                if (validator.Validate(code).IsValid)
                {
                    phone = input.Substring(i, input.Length - i);
                    switch (i)
                    {
                        // A four-digit code gets only three groups of 3, 2 and 2 digits, so at
                        // most eleven digits are shown.
                        case 4:
                            return $"+{code} {phone.Substring(0, 3)} {phone.Substring(3, 2)} {phone.Substring(5, 2)}";
                        case 3:
                            return string.Format(format, code, phone.Substring(0, 2), phone.Substring(2, 3), phone.Substring(5, 2), phone.Substring(7, 2));
                        case 2:
                            return string.Format(format, code, phone.Substring(0, 3), phone.Substring(3, 3), phone.Substring(6, 2), phone.Substring(8, 2));
                        // Suppose the validator accepts "7" but none of the longer prefixes. Then
                        // "7 (123) 456-78-90" gives digits 71234567890, code 7 and rest
                        // 1234567890, which formats as "+7 123 456 78 90".
                        case 1:
                            return string.Format(format, code, phone.Substring(0, 3), phone.Substring(3, 3), phone.Substring(6, 2), phone.Substring(8, 2));
                    }
                }
            }

            return string.Format(format, input.Substring(0, 1), input.Substring(1, 3), input.Substring(4, 3), input.Substring(7, 2), input.Substring(9, 2));
        }

        /// <inheritdoc />
        public int GetAffinityForObjects(Type fromType, Type toType)
        {
            if (fromType == typeof(string) && toType == typeof(string))
                return 100;
            return 0;
        }

        /// <inheritdoc />
        public string Convert(string phone)
        {
            if (TryConvert(phone, typeof(string), null, out var result))
                return (string)result;
            return phone;
        }

        /// <inheritdoc />
        public bool TryConvert(object from, Type toType, 
            object conversionHint, out object result)
        {
            if (from is string inputString)
            {
                result = FormatPhoneNumber(inputString);
                return true;
            }

            result = from;
            return false;
        }
    }
}

/*
 * Validates a phone number after removing plus signs and turning null into an empty string: the
 * result must be 11 or 12 characters long and start with a known country code.
 */
using FluentValidation;
using FluentValidation.Results;
using System;

namespace Plugin.Sdk.Wpf.Validators
{
    public class PhoneValidator: AbstractValidator<string>
    {
        public PhoneValidator()
        {
            RuleFor(item => item)
                .Length(11, 12)
                .NotEmpty()
                .NotNull()
                .Must(this.CheckRealCountryCode);
        }

        public new ValidationResult Validate(string context)
        {
            context ??= String.Empty;
            context = context.Replace("+", string.Empty);
            return base.Validate(context);
        }

        /// <summary>
        /// Tries the first 4, 3, 2 and then 1 characters as a country code and accepts on the first
        /// match, so longer prefixes win. Values of 4 characters or fewer are rejected before any
        /// substring is taken.
        /// </summary>
        private bool CheckRealCountryCode(string value)
        {
            if (value.Length <= 4)
            {
                return false;
            }

            PhoneCountryCodeValidator validator = new PhoneCountryCodeValidator();
            if (validator.Validate(value.Substring(0, 4)).IsValid) return true;
            if (validator.Validate(value.Substring(0, 3)).IsValid) return true;
            if (validator.Validate(value.Substring(0, 2)).IsValid) return true;
            if (validator.Validate(value.Substring(0, 1)).IsValid) return true;
            return false;
        }
    }
}

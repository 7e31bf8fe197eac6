/*
 * Accepts a country dialing code when, with every plus sign removed, it is a key of
 * PhoneHelper.CountryPhoneLengths. Null becomes an empty string, and "+7" is checked as "7".
 */
using System;
using FluentValidation;
using FluentValidation.Results;
using Plugin.Sdk.Wpf.Helpers;

namespace Plugin.Sdk.Wpf.Validators
{
    public class PhoneCountryCodeValidator : AbstractValidator<string>
    {
        public PhoneCountryCodeValidator()
        {
            RuleFor(item => item)
                .Must(PhoneHelper.CountryPhoneLengths.ContainsKey);
        }

        public new ValidationResult Validate(string context)
        {
            context ??= string.Empty;
            context = context.Replace("+", string.Empty);
            return base.Validate(context);
        }
    }
}

using System;
using FluentValidation;
using FluentValidation.Results;

namespace Plugin.Sdk.Wpf.Validators
{
    public class PhoneCountryCodeValidator : AbstractValidator<string>
    {
        public new ValidationResult Validate(string context)
        {
            context ??= string.Empty;
            context = context.Replace("+", string.Empty);
            return base.Validate(context);
        }
    }
}

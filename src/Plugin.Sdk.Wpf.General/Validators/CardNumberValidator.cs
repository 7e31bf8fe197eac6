/*
 * Accepts only strings of exactly 10 characters; Validate turns null into an empty string first,
 * so null fails the same rules as empty input.
 */
using System;
using FluentValidation;
using FluentValidation.Results;

namespace Plugin.Sdk.Wpf.Validators
{
    public class CardNumberValidator : AbstractValidator<string>
    {
        public CardNumberValidator()
        {
            RuleFor(item => item)
                .Length(10)
                .NotEmpty()
                .NotNull();
        }

        public new ValidationResult Validate(string context)
        {
            context ??= String.Empty;
            return base.Validate(context);
        }
    }
}

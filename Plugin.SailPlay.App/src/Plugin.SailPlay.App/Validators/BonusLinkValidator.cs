/*
 * Validates a bonus link string with FluentValidation. The link must be non-empty and must match
 * one fixed https prefix followed by one or more ASCII letters or digits, with nothing after them.
 */
using FluentValidation;
using FluentValidation.Results;

namespace Plugin.SailPlay.App.Validators
{
    /// <summary>
    /// Бонусная ссылка МТС Премиум.
    /// </summary>
    public class BonusLinkValidator : AbstractValidator<string>
    {
        public BonusLinkValidator()
        {
            RuleFor(link => link).NotEmpty().Matches(@"^https://premium\.mts\.ru/bonus/[0-9A-Za-z]+$");
        }

        protected override bool PreValidate(ValidationContext<string> context, ValidationResult result)
        {
            // A null link returns here with a single failure that has an empty property name, so
            // the regex rules never run on null.
            if (context.InstanceToValidate != null)
                return true;

            result.Errors.Add(new ValidationFailure(string.Empty, "The bonus link is empty."));
            return false;
        }
    }
}

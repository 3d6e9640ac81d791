/*
 * Validates a guest phone string with FluentValidation. The string must be exactly "7" followed by
 * ten digits. For example, "70123456789" passes, while "+70123456789" or an "8"-prefixed number
 * fails.
 */
using FluentValidation;
using FluentValidation.Results;

namespace Plugin.SailPlay.App.Validators
{
    /// <summary>
    /// Номер телефона гостя, как его хранит SailPlay: 7 и десять цифр.
    /// </summary>
    public class PhoneValidator : AbstractValidator<string>
    {
        public PhoneValidator()
        {
            RuleFor(phone => phone).NotEmpty().Matches(@"^7\d{10}$");
        }

        protected override bool PreValidate(ValidationContext<string> context, ValidationResult result)
        {
            // A null phone returns here with one failure, and the NotEmpty and Matches rules do
            // not run on it.
            if (context.InstanceToValidate != null)
                return true;

            result.Errors.Add(new ValidationFailure(string.Empty, "The phone is empty."));
            return false;
        }
    }
}

/*
 * Checks two registration screen models without a window: NewCardModel accepts registration only
 * with a full phone, a non-blank code and a card number, and GuestRegistrationModel builds the
 * resend button text from its countdown.
 */
using Plugin.SailPlay.App.Helpers;
using Plugin.SailPlay.App.Wpf.Models;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>The rules of the registration and new card screens that run outside WPF.</summary>
    public class GuestRegistrationTests
    {
        [Fact]
        public void Registration_needs_a_valid_phone_a_code_and_a_card()
        {
            var model = new NewCardModel { Phone = "79001234567", Code = "1234", CardNumber = "1000200030009999" };

            Assert.True(model.CanRegistration());
            Assert.True(model.CanNewCardRegistration());

            // A code of only whitespace counts as missing.
            model.Code = " ";
            Assert.False(model.CanRegistration());

            model.Code = "1234";
            // Ten digits with no leading 7 make the phone invalid, so the new card check fails
            // too.
            model.Phone = "9001234567";
            Assert.False(model.CanNewCardRegistration());
        }

        [Fact]
        public void The_send_button_counts_the_seconds_down_to_the_plain_send_text()
        {
            var model = new GuestRegistrationModel { NumberSecondsBeforeSending = 42 };

            Assert.Equal($"{CultureHelper.GetCultureString("string_send_code_again")} (42)", model.ResendButtonText);

            // At zero seconds the countdown suffix is dropped and the plain send text is shown.
            model.NumberSecondsBeforeSending = 0;
            Assert.Equal(CultureHelper.GetCultureString("string_send_code"), model.ResendButtonText);
        }
    }
}

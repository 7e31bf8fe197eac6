/*
 * Checks the display presenters' Convert output: PIN digits spaced, a password masked with one
 * star per character, dates written as dd.MM.yyyy or shown as blanks when the date isn't real, and
 * phone numbers split after the country code.
 */
using System.Globalization;
using Plugin.Sdk.Wpf.Converters.Presenters;
using Xunit;

namespace Plugin.Sdk.Wpf.General.Tests
{
    public class PresenterTests
    {
        [Fact]
        public void PinCodeIsSpacedAndPasswordMasked()
        {
            Assert.Equal("1 2 3 4", new PinCodePresenter().Convert("1234"));
            Assert.Equal("*****", new PasswordPresenter().Convert("s3cr!"));
        }

        [Fact]
        public void DateIsShownAsDayMonthYearOrAsBlanks()
        {
            var culture = CultureInfo.CurrentCulture;
            // The expected dates follow ru-RU day-month order, and finally restores the culture
            // even when an assertion fails.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            try
            {
                Assert.Equal("05.03.2024", new DatePresenter().Convert("5.3.2024"));
                Assert.Equal("__.__.____", new DatePresenter().Convert("31.02.2024"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// The third number's leading digits match no listed code, and it is expected to split
        /// after a single digit.
        /// </summary>
        [Theory]
        [InlineData("79991234567", "+7 999 123 45 67")]
        [InlineData("+375291234567", "+375 29 123 45 67")]
        [InlineData("99912345678", "+9 991 234 56 78")]
        public void PhoneNumberIsSplitAfterItsCountryCode(string phone, string expected)
        {
            Assert.Equal(expected, new PhonePresenter().Convert(phone));
        }
    }
}

/*
 * Checks the validators: a card number needs exactly ten characters, a phone needs a known country
 * code and that code's full length, and a country code passes with or without a plus; null fails
 * both the card and phone validators.
 */
using Plugin.Sdk.Wpf.Validators;
using Xunit;

namespace Plugin.Sdk.Wpf.General.Tests
{
    public class ValidatorTests
    {
        [Theory]
        [InlineData("1234567890", true)]
        [InlineData("123456789", false)]
        [InlineData(null, false)]
        public void CardNumberHasTenCharacters(string cardNumber, bool isValid)
        {
            Assert.Equal(isValid, new CardNumberValidator().Validate(cardNumber).IsValid);
        }

        /// <summary>
        /// 7999123456 has ten digits where code 7 needs 11, and 999 matches no listed code.
        /// </summary>
        [Theory]
        [InlineData("+79991234567", true)]
        [InlineData("375291234567", true)]
        [InlineData("99912345678", false)]
        [InlineData("7999123456", false)]
        [InlineData(null, false)]
        public void PhoneNumberNeedsARealCountryCodeAndLength(string phone, bool isValid)
        {
            Assert.Equal(isValid, new PhoneValidator().Validate(phone).IsValid);
        }

        [Theory]
        [InlineData("+7", true)]
        [InlineData("375", true)]
        [InlineData("999", false)]
        public void CountryCodeIsOneOfTheKnownCodes(string code, bool isValid)
        {
            Assert.Equal(isValid, new PhoneCountryCodeValidator().Validate(code).IsValid);
        }
    }
}

/*
 * Exercises NumpadViewModel's input rules for each InputPresenterType by feeding key strings
 * through InsertCharCommand. The cases cover the decimal comma for Double, completion and clamping
 * of day and month for Date, length by country code for PhoneNumber, the length cap for PinCode,
 * and the Backspace and Clear keys.
 */
using System.Linq;
using Plugin.Sdk.Wpf.Dialogs.Numpad;
using Plugin.Sdk.Wpf.Enums;
using Serilog;
using Xunit;

namespace Plugin.Sdk.Wpf.General.Tests
{
    public class NumpadViewModelTests
    {
        // As DialogService.ShowNumpad resolves it, less the window.
        private static NumpadViewModel CreateNumpad(InputPresenterType presenterType, int maxLength = int.MaxValue, string initString = null) =>
            new NumpadViewModel(Log.Logger, null, "Введите цифры", initString, maxLength, presenterType, _ => { }, null, null);

        /// <summary>
        /// Each string is one key press, which can be a key name such as Backspace or Clear.
        /// </summary>
        private static void Type(NumpadViewModel numpad, params string[] chars)
        {
            foreach (var ch in chars)
            {
                numpad.InsertCharCommand.Execute(ch);
            }
        }

        [Fact]
        public void DoubleTurnsZeroAndPointIntoCommaAndHidesTheCommaKeyOnceTyped()
        {
            var numpad = CreateNumpad(InputPresenterType.Double);

            Type(numpad, "0");
            // A leading 0 becomes 0, at once, and SpecialSym1, the comma key, turns empty once a
            // comma is in the text.
            Assert.Equal("0,", numpad.TextValue);
            Assert.Equal(string.Empty, numpad.SpecialSym1);

            Type(numpad, "5");
            Assert.Equal("0,5", numpad.TextValue);

            numpad.RemoveChar();
            Assert.Equal("0,", numpad.TextValue);
            numpad.RemoveChar();
            // Removing the comma after a lone zero clears the text entirely, not back to 0.
            Assert.Equal(string.Empty, numpad.TextValue);

            Type(numpad, "1", ".");
            Assert.Equal("1,", numpad.TextValue);
        }

        [Fact]
        public void DateDigitsBecomeDayMonthYear()
        {
            var numpad = CreateNumpad(InputPresenterType.Date);

            // The dots come after the day and the month, and the ninth digit is dropped after the
            // four-digit year.
            Type(numpad, "1", "2", "0", "3", "2", "0", "2", "4", "9");

            Assert.Equal("12.03.2024", numpad.TextValue);
        }

        /// <summary>
        /// Traced: a lone 5 becomes 05.; 37 is clamped to 31; 00 becomes 01; a dot after 2 pads it
        /// to 02.; in the month 4 becomes 04., 15 becomes 12 and 00 becomes 01; a year of 0000
        /// becomes 0001.
        /// </summary>
        [Theory]
        [InlineData(new[] { "5" }, "05.")]
        [InlineData(new[] { "3", "7" }, "31.")]
        [InlineData(new[] { "0", "0" }, "01.")]
        [InlineData(new[] { "2", "." }, "02.")]
        [InlineData(new[] { "1", "2", "4" }, "12.04.")]
        [InlineData(new[] { "1", "2", "1", "5" }, "12.12.")]
        [InlineData(new[] { "1", "2", "0", "0" }, "12.01.")]
        [InlineData(new[] { "1", "2", "0", "0", "0", "0", "0", "0" }, "12.01.0001")]
        public void DateCompletesDayAndMonthAndKeepsThemReal(string[] chars, string expected)
        {
            var numpad = CreateNumpad(InputPresenterType.Date);

            Type(numpad, chars);

            Assert.Equal(expected, numpad.TextValue);
        }

        [Fact]
        public void DateBackspaceRemovesTheDigitBeforeTheDot()
        {
            var numpad = CreateNumpad(InputPresenterType.Date);
            Type(numpad, "1", "2", "0", "3");

            numpad.RemoveChar();

            // From 12.03., one backspace takes away both the dot and the 3.
            Assert.Equal("12.0", numpad.TextValue);
        }

        /// <summary>
        /// Code 375 expects 12 digits and code 7 expects 11, as in PhoneHelper.CountryPhoneLengths,
        /// so each input's extra last digit is dropped.
        /// </summary>
        [Theory]
        [InlineData("3752912345678", "375291234567")]
        [InlineData("799912345678", "79991234567")]
        public void PhoneNumberLengthFollowsTheCountryCode(string digits, string expected)
        {
            var numpad = CreateNumpad(InputPresenterType.PhoneNumber);

            Type(numpad, digits.Select(digit => digit.ToString()).ToArray());

            Assert.Equal(expected, numpad.TextValue);
        }

        [Fact]
        public void PinCodeStopsAtMaxLengthAndShowsNoSpecialKeys()
        {
            var numpad = CreateNumpad(InputPresenterType.PinCode, maxLength: 4);

            Type(numpad, "1", "2", "3", "4", "5");

            Assert.Equal("1234", numpad.TextValue);
            // PinCode shows no extra row of special keys.
            Assert.False(numpad.ShowExtendLine);
        }

        [Fact]
        public void ClearAndBackspaceKeys()
        {
            var integer = CreateNumpad(InputPresenterType.Integer, initString: "42");
            Type(integer, "Backspace");
            Assert.Equal("4", integer.TextValue);
            Type(integer, "Clear");
            // After Clear, Integer is left with 0 and Password, below, with an empty string.
            Assert.Equal("0", integer.TextValue);

            var password = CreateNumpad(InputPresenterType.Password, initString: "42");
            Type(password, "Clear");
            Assert.Equal(string.Empty, password.TextValue);
        }
    }
}

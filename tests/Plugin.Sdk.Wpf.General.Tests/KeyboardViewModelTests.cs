/*
 * Drives KeyboardViewModel as its view would, with ru-RU as the current culture, and checks case
 * with Shift and Caps Lock, the length cap and the language toggle. xUnit creates an instance for
 * each test, so every test starts a fresh keyboard and Dispose restores the culture.
 */
using System;
using System.Globalization;
using Plugin.Sdk.Wpf.Dialogs.Keyboard;
using Plugin.Sdk.Wpf.Dialogs.Keyboard.Models;
using Plugin.Sdk.Wpf.Enums;
using Serilog;
using Xunit;

namespace Plugin.Sdk.Wpf.General.Tests
{
    public class KeyboardViewModelTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor body, so this holds the starting culture,
        /// which Dispose puts back.
        /// </summary>
        private readonly CultureInfo _culture = CultureInfo.CurrentCulture;
        private readonly KeyboardViewModel _keyboard;

        public KeyboardViewModelTests()
        {
            // The first layout is the machine's language.
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");

            // As DialogService.ShowKeyboard resolves it, less the window.
            _keyboard = new KeyboardViewModel(Log.Logger, null, "Введите текст", null, 5, InputPresenterType.None, _ => { });

            // As KeyboardView inserts each key at the caret, here at the end of the text.
            _keyboard.TextValueUpdate += text => _keyboard.InsertString(_keyboard.TextValue.Length, text);
        }

        public void Dispose() => CultureInfo.CurrentCulture = _culture;

        private void Press(KeyModel key) => _keyboard.InsertCharCommand.Execute(key);

        [Fact]
        public void KeysTypeLowerCaseShiftTakesTheSecondValueOnceAndCapsStays()
        {
            var letter = _keyboard.SecondRowKeys[0];
            var digit = _keyboard.NumberRowKeys[1];

            Press(letter);
            _keyboard.IsEnableShift = true;
            Press(digit);
            Press(digit);
            _keyboard.IsEnableCapsLk = true;
            Press(letter);

            // Traced: lower-case ф; Shift gives the digit key's second value ! and then releases,
            // so the next press types 1; Caps Lock then makes Ф.
            Assert.Equal("ф!1Ф", _keyboard.TextValue);
            Assert.False(_keyboard.IsEnableShift);
        }

        [Fact]
        public void ShiftUnderCapsTypesLowerCaseAndShiftWithoutSecondValueTypesUpperCase()
        {
            var letter = _keyboard.SecondRowKeys[0];

            _keyboard.IsEnableCapsLk = true;
            _keyboard.IsEnableShift = true;
            Press(letter);
            _keyboard.IsEnableCapsLk = false;
            _keyboard.IsEnableShift = true;
            Press(letter);

            // Caps Lock with Shift gives lower case, while Shift alone on a letter with no second
            // value gives upper case.
            Assert.Equal("фФ", _keyboard.TextValue);
        }

        [Fact]
        public void TextStopsAtMaxLength()
        {
            var letter = _keyboard.SecondRowKeys[0];

            for (var i = 0; i < 7; i++)
            {
                Press(letter);
            }

            Assert.Equal("ффффф", _keyboard.TextValue);
        }

        [Fact]
        public void LanguageKeySwitchesBetweenTheMachineLayoutAndEnglish()
        {
            Assert.Equal("RU", _keyboard.CurrentLanguage);
            Assert.Equal("й", _keyboard.FirstRowKeys[0].KeyValue);

            // Execute returns an observable that runs the command only when subscribed, so
            // Subscribe is needed here.
            _keyboard.ChangeLanguageCommand.Execute().Subscribe();
            Assert.Equal("EN", _keyboard.CurrentLanguage);
            Assert.Equal("q", _keyboard.FirstRowKeys[0].KeyValue);

            _keyboard.ChangeLanguageCommand.Execute().Subscribe();
            Assert.Equal("RU", _keyboard.CurrentLanguage);
            Assert.Equal("й", _keyboard.FirstRowKeys[0].KeyValue);
        }
    }
}

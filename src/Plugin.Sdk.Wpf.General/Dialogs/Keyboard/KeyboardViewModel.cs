/*
 * Drives an on-screen keyboard dialog. Key presses arrive through commands and are shaped by Caps
 * Lock and Shift state. They leave as strings raised through TextValueUpdate, while clearing and
 * the length limits act on TextValue directly. The row collections are swapped wholesale between
 * two language layouts, one from the current culture and one English. Ok passes TextValue to the
 * caller's delegate and closes the hosting view, Cancel only closes it, and both then dispose the
 * subscriptions that log command errors.
 */
using Plugin.Sdk.Wpf.Dialogs.Keyboard.Helpers;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Plugin.Sdk.Wpf.Dialogs.Keyboard
{
    public class KeyboardViewModel : ReactiveObject, IRoutableViewModel
    {
        /// <summary>
        /// Holds the ThrownExceptions subscriptions made in the constructor; Apply or Close
        /// disposes it after closing the view.
        /// </summary>
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        /// <summary>
        /// Caller-supplied callback that receives the final text when Ok runs; Cancel does not call
        /// it.
        /// </summary>
        private readonly Action<string> _textValue;

        public ICommand InsertCharCommand { get; set; }
        public ICommand InsertSpecialKeyCommand { get; set; }
        public ReactiveCommand<Unit, Unit> CancelCommand { get; set; }
        public ReactiveCommand<Unit, Unit> OkCommand { get; set; }
        public ReactiveCommand<Unit, Unit> ChangeLanguageCommand { get; set; }

        /// <summary>
        /// A reference to the UI thread's Dispatcher
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;

        public string UrlPathSegment => "DiagnosticsViewModel";

        /// <summary>
        /// The <see cref="IScreen"/> that owns the routable view model.
        /// </summary>
        public IScreen HostScreen { get; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="screen">Parent display</param>
        /// <param name="description">Descript string</param>
        /// <param name="initString">Init string for text input</param>
        /// <param name="maxLength">max lenght input string</param>
        /// <param name="presenterType">Display input presenter type</param>
        /// <param name="textValue"> Delegate input string</param>
        public KeyboardViewModel(ILogger logger, IScreen screen, string description, string initString, int maxLength, InputPresenterType presenterType, Action<string> textValue)
        {
            HostScreen = screen;
            _logger = logger;
            Description = description;
            // A null initial string becomes empty, so the Length checks and Insert/Remove calls
            // elsewhere never see null.
            TextValue = initString ?? string.Empty;
            MaxLength = maxLength;
            _textValue = textValue;
            PresenterType = presenterType;

            // InsertCharCommand receives the bound KeyModel as an untyped parameter;
            // InsertSpecialKeyCommand receives the key's name as a string.
            InsertCharCommand = ReactiveCommand.Create<object>(InsertChar);
            var insertSpecialKeyCommand = ReactiveCommand.Create<string>(InsertSpecialKey);
            InsertSpecialKeyCommand = insertSpecialKeyCommand;
            OkCommand = ReactiveCommand.CreateFromObservable(Apply);
            CancelCommand = ReactiveCommand.CreateFromObservable(Close);
            ChangeLanguageCommand = ReactiveCommand.Create(ChangeLanguage);

            // Errors thrown by these commands are logged here instead of reaching ReactiveUI's
            // default exception handler.
            var disposables = new CompositeDisposable();
            disposables.Add(OkCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }));
            disposables.Add(CancelCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }));
            disposables.Add(ChangeLanguageCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }));
            disposables.Add(insertSpecialKeyCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }));
            _disposables = disposables;

            // Language codes are upper-cased to match the case labels in SetLanguageLayout; a
            // Russian culture gives "RU", and the second language is always "EN". If the current
            // culture is English, both languages are "EN" and ChangeLanguage keeps the same
            // layout.
            FirstLanguage = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper();
            SecondLanguage = new CultureInfo("en-US").TwoLetterISOLanguageName.ToUpper();
            CurrentLanguage = FirstLanguage;
            // Fills the row collections now, so the view has keys before any language switch.
            SetLanguageLayout(CurrentLanguage);
        }

        /// <summary>
        /// Raised with each character or control string to apply, such as a letter, " ", a newline
        /// or "back"; the subscriber, not this class, edits the text for these.
        /// </summary>
        public event Action<string> TextValueUpdate;

        [Reactive]
        public InputPresenterType PresenterType { get; set; }

        [Reactive]
        public ObservableCollection<Models.KeyModel> FirstRowKeys { get; set; }

        [Reactive]
        public ObservableCollection<Models.KeyModel> SecondRowKeys { get; set; }

        [Reactive]
        public ObservableCollection<Models.KeyModel> ThirdRowKeys { get; set; }

        [Reactive]
        public ObservableCollection<Models.KeyModel> NumberRowKeys { get; set; }

        /// <summary>
        /// Current keyboard language
        /// </summary>
        [Reactive]
        public string CurrentLanguage { get; set; } = string.Empty;

        /// <summary>
        /// First keyboard language
        /// </summary>
        [Reactive]
        public string FirstLanguage { get; set; } = string.Empty;

        /// <summary>
        /// Second keyboard language
        /// </summary>
        [Reactive]
        public string SecondLanguage { get; set; } = string.Empty;

        /// <summary>
        /// Description input string
        /// </summary>
        [Reactive]
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Input string
        /// </summary>
        [Reactive]
        public string TextValue { get; set; } = string.Empty;

        /// <summary>
        /// Input password string
        /// </summary>
        [Reactive]
        public string PasswordTextValue { get; set; } = string.Empty;

        /// <summary>
        /// Max lenght string
        /// </summary>
        [Reactive]
        public int MaxLength { get; set; } = int.MaxValue;

        /// <summary>
        /// Is enable caps lock
        /// </summary>
        [Reactive]
        public bool IsEnableCapsLk { get; set; } 

        /// <summary>
        /// Is enable shift
        /// </summary>
        [Reactive]
        public bool IsEnableShift { get; set; }

        /// <summary>
        /// Apply string
        /// </summary>
        /// <returns></returns>
        public IObservable<Unit> Apply() =>
            Observable.Start(() =>
            {
                // Observable.Start runs the body off the UI thread, so the callback and the window
                // close are marshalled back through the view's Dispatcher.
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // The caller's delegate runs before the window closes, and the finally
                        // block disposes the error subscriptions even if either call throws.
                        _textValue.Invoke(TextValue);
                        (HostScreen as AppRouterScreen).View.Close();
                    }
                    finally
                    {
                        _disposables.Dispose();
                    }
                });
            });

        /// <summary>
        /// Cancel string
        /// </summary>
        /// <returns></returns>
        public IObservable<Unit> Close() =>
            Observable.Start(() =>  
            {
                 // Same marshalling as Apply but without invoking the text delegate, so the caller
                 // receives no value.
                 Dispatcher.Invoke(() =>
                {
                    try
                    {
                       (HostScreen as AppRouterScreen).View.Close();
                    }
                    finally
                    {
                        _disposables.Dispose();
                    }
                }); 
            });

        /// <summary>
        /// Removes one character at the given index; the index must lie within TextValue or
        /// String.Remove throws.
        /// </summary>
        public void RemoveChar(int index)
        {
            TextValue = TextValue.Remove(index, 1);
        }

        /// <summary>
        /// Inserts text at index, then truncates the result to MaxLength. With MaxLength 5,
        /// TextValue "abc" and "xyz" inserted at 3, the result "abcxyz" is cut to "abcxy". Nothing
        /// is inserted when the text is already exactly at the limit.
        /// </summary>
        public void InsertString(int index, string text)
        {
            if (TextValue.Length == MaxLength)
                return;

            var tmp = TextValue.Insert(index, text);
            if (tmp.Length > MaxLength)
                TextValue = tmp.Remove(MaxLength);
            else
                TextValue = tmp;
        }

        /// <summary>
        /// Does not change TextValue itself: it forwards the character to TextValueUpdate
        /// subscribers, and drops it once TextValue has reached MaxLength.
        /// </summary>
        public void AppendChar(string ch)
        {
            if ( TextValue.Length == MaxLength) 
                return;

            TextValueUpdate?.Invoke(ch);
        }

        private void ChangeLanguage()
        {
            // Toggles between the two languages; any value other than FirstLanguage switches back
            // to FirstLanguage.
            if (CurrentLanguage == FirstLanguage)
            {
                SetLanguageLayout(SecondLanguage);
                CurrentLanguage = SecondLanguage;
            }
            else
            {
                SetLanguageLayout(FirstLanguage);
                CurrentLanguage = FirstLanguage;
            }
        }

        private void SetLanguageLayout(string language)
        {
            // Only "RU" and "PL" have their own layouts; "EN" and any other code, such as "DE",
            // fall to the English layout. Each branch replaces all four row collections, so
            // bindings receive new collections rather than item changes.
            switch (language)
            {
                case "RU":
                    var russianLayout = LanguageHelper.GetRussianLayout();
                    FirstRowKeys = russianLayout.FirstRowKeys;
                    SecondRowKeys = russianLayout.SecondRowKeys;
                    ThirdRowKeys = russianLayout.ThirdRowKeys;
                    NumberRowKeys = russianLayout.NumberRowKeys;
                    break;

                case "EN":
                default:
                    var englishLayout = LanguageHelper.GetEnglishLayout();
                    FirstRowKeys = englishLayout.FirstRowKeys;
                    SecondRowKeys = englishLayout.SecondRowKeys;
                    ThirdRowKeys = englishLayout.ThirdRowKeys;
                    NumberRowKeys = englishLayout.NumberRowKeys;
                    break;

                case "PL":
                    var polishLayout = LanguageHelper.GetPolishLayout();
                    FirstRowKeys = polishLayout.FirstRowKeys;
                    SecondRowKeys = polishLayout.SecondRowKeys;
                    ThirdRowKeys = polishLayout.ThirdRowKeys;
                    NumberRowKeys = polishLayout.NumberRowKeys;
                    break;
            }
        }

        private void InsertSpecialKey(string obj)
        {
            // Key names are matched case-insensitively through ToLower, and an unknown name does
            // nothing.
            switch (obj.ToLower())
            {
                case "back":
                    // Backspace is forwarded as the lower-cased string "back", which leaves the
                    // deletion to the TextValueUpdate subscriber.
                    TextValueUpdate?.Invoke(obj.ToLower()); 
                    break;

                case "space":
                    TextValueUpdate?.Invoke(" ");
                    break;

                case "enter":
                    TextValueUpdate?.Invoke(Environment.NewLine);
                    break;

                case "caps":
                    IsEnableCapsLk = !IsEnableCapsLk;
                    break;

                case "shift":
                    IsEnableShift = !IsEnableShift;
                    break;

                // Clear edits TextValue directly instead of going through TextValueUpdate.
                case "clear":
                    TextValue = string.Empty;
                    break;

                case "copy":
                    // Copy does nothing for password input, so the hidden text is not placed on
                    // the clipboard.
                    if (PresenterType != InputPresenterType.Password)
                        Clipboard.SetText(TextValue);
                    break;

            }
        }

        /// <summary>
        /// Drops the last character and leaves an empty string unchanged.
        /// </summary>
        private void RemoveChar()
        {
            if (TextValue.Length > 0)
            {
                TextValue = TextValue.Remove(TextValue.Length - 1);
            }
        }

        /// <summary>
        /// Chooses the emitted text from Caps Lock and Shift. Shift inverts the Caps case, or emits
        /// SecondKeyValue when the key has one, and clears after a single key. With Caps and Shift
        /// on, key "a" with no second value emits "a" and turns Shift off; with Shift off it emits
        /// "A". Parameters that are not KeyModel are ignored.
        /// </summary>
        private void InsertChar(object ch)
        {
            if (ch != null)
            {
                if (ch is Models.KeyModel key)
                {
                    if (IsEnableCapsLk)
                    {
                        if (IsEnableShift)
                        {
                            if (key.SecondKeyValue != null)
                                AppendChar(key.SecondKeyValue);
                            else
                                AppendChar(key.KeyValue.ToString().ToLower());

                            IsEnableShift = !IsEnableShift;
                        }
                        else
                        {
                            AppendChar(key.KeyValue.ToString().ToUpper());
                        }
                    }
                    else
                    {
                        if (IsEnableShift)
                        {
                            if (key.SecondKeyValue != null)
                                AppendChar(key.SecondKeyValue);
                            else
                                AppendChar(key.KeyValue.ToString().ToUpper());

                            IsEnableShift = !IsEnableShift;
                        }
                        else
                        {
                            AppendChar(key.KeyValue.ToString().ToLower());
                        }
                    }
                }
            }
        }
    }
}

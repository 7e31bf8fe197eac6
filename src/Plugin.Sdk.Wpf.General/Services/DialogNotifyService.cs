/*
 * Turns raw key presses into barcode strings. KeyDown events from windows or controls feed one
 * subject, and each key is mapped to text and appended to BarcodeCode. A 900 ms quiet period on
 * the main-thread scheduler marks the end of a scan. Setting BarcodeCode feeds the throttle, so
 * OnBarcodeScanned receives the collected text once typing pauses, publishes it on BarcodeScanned
 * and resets the buffer. Keys reach the buffer only after CreateKeyDownEvent has attached a window
 * or control.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Plugin.Sdk.Wpf.Interfaces;
using ReactiveUI;
using Serilog;

namespace Plugin.Sdk.Wpf.Services
{
    /// <summary>
    /// Each instance keeps one shared key stream and one buffer, so every window or control
    /// attached through CreateKeyDownEvent adds to the same barcode text.
    /// </summary>
    internal class DialogNotifyService : IDialogNotifyService
    {
        /// <summary>
        /// Used only to log each completed scan.
        /// </summary>
        private readonly ILogger _logger;

        /// <summary>
        /// Receives KeyEventArgs from every attached window and control; the constructor subscribes
        /// OnKeyDown to it, and KeyDown exposes it read-only.
        /// </summary>
        private readonly Subject<KeyEventArgs> _keyDown;

        /// <summary>
        /// Pushes completed scans to subscribers of BarcodeScanned.
        /// </summary>
        private readonly Subject<string> _barcodeScanned;

        /// <summary>
        /// Receives every value assigned to BarcodeCode; the throttle on it decides when a scan is
        /// finished.
        /// </summary>
        private readonly Subject<string> _barcodeCodeSubject;

        /// <summary>
        /// Text of the scan in progress, read and written through BarcodeCode so that every change
        /// also reaches the throttle.
        /// </summary>
        private string _barcodeCode;

        public DialogNotifyService(ILogger logger)
        {
            _logger = logger;
            
            // The subjects are created before the BarcodeCode assignment and the subscriptions
            // below, because both use them.
            _keyDown = new Subject<KeyEventArgs>();
            _barcodeScanned = new Subject<string>();
            _barcodeCodeSubject = new Subject<string>();

            // Goes through the setter, so an empty string enters the throttle; OnBarcodeScanned
            // drops it.
            BarcodeCode = string.Empty;
            // Every key from any attached source is converted and appended to the buffer.
            KeyDown.Subscribe(OnKeyDown);

            // Throttle passes on only the last value, and only after 900 ms with no new value, so
            // a burst of keystrokes gives one call with the full text. For example, keys at 0, 20
            // and 40 ms give one call at about 940 ms holding all three characters. The call runs
            // on the main-thread scheduler.
            _barcodeCodeSubject.AsObservable().Throttle(TimeSpan.FromMilliseconds(900), RxApp.MainThreadScheduler).Subscribe(OnBarcodeScanned);
        }

        /// <summary>
        /// Read-only view of the merged key stream; callers cannot push into it.
        /// </summary>
        public IObservable<KeyEventArgs> KeyDown => _keyDown.AsObservable();

        /// <summary>
        /// Emits each non-empty code once its input has been quiet for 900 ms.
        /// </summary>
        public IObservable<string> BarcodeScanned => _barcodeScanned.AsObservable();

        /// <summary>
        /// Every assignment also goes to the throttle, including the reset to empty after a scan.
        /// </summary>
        public string BarcodeCode
        {
            get => _barcodeCode;

            set
            {
                // The value is pushed before the field is stored; the throttle carries the value
                // itself and does not read the field.
                _barcodeCodeSubject.OnNext(value);
                _barcodeCode = value;
            }
        }

        /// <summary>
        /// Attaches a KeyDown handler to the window that forwards each event's args into the shared
        /// subject; disposing the result detaches the handler. Several sources can be attached at
        /// once, and all of them feed one buffer.
        /// </summary>
        public IDisposable CreateKeyDownEvent(Window window)
        {
            return Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
                h => window.KeyDown += h,
                h => window.KeyDown -= h).Select(item => item.EventArgs)
                .Subscribe(_keyDown);
        }

        /// <summary>
        /// Same as the window overload, but for a UserControl.
        /// </summary>
        public IDisposable CreateKeyDownEvent(UserControl control)
        {
            return Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
                    h => control.KeyDown += h,
                    h => control.KeyDown -= h)
                .Select(item => item.EventArgs)
                .Subscribe(_keyDown);
        }

        /// <summary>
        /// Maps a key and its modifier state to the text it stands for. Digits and three
        /// punctuation keys use fixed US-style shifted symbols. Shift counts only when it is the
        /// sole modifier, so Shift with Ctrl or Alt falls to the default branch. Keys not listed,
        /// such as Enter or Tab, give an empty string, so they add nothing and do not end a scan;
        /// only the pause does.
        /// </summary>
        private string ConvertKeyToString(Key key, ModifierKeys modifierKeys)
        {
            // A new converter is made for each key press; its invariant string is used for digits
            // without Shift and for letters.
            var keyConverter = new KeyConverter();


            switch (key)
            {
                case Key.Space: return " ";
                // Digit row: Shift gives the symbol above the digit, for example Shift+D1 gives
                // "!" and Shift+D2 gives "@"; without Shift the converter's text is used.
                case Key.D0:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return ")";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D1:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "!";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D2:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "@";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D3:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "#";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D4:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "$";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D5:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "%";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D6:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "^";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D7:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "&";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D8:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "*";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D9:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "(";
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                // Letters: with Shift alone the converter's text is uppercased; otherwise it is
                // returned unchanged and OnKeyDown lowercases it.
                case Key.A:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.B:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.C:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.D:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.E:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.F:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.G:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.H:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.I:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.J:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.K:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.L:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.M:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.N:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.O:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.P:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.Q:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.R:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.S:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.T:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.U:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.V:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.W:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.X:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.Y:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                case Key.Z:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return keyConverter.ConvertToInvariantString(key).ToUpper();
                        default: return keyConverter.ConvertToInvariantString(key);
                    }

                    break;
                // Only these three punctuation keys depend on Shift: OemMinus gives "-" or "_",
                // Oem4 gives "[" or "{", and Oem6 gives "]" or "}".
                case Key.OemMinus:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "_";
                        default: return "-";
                    }

                    break;
                case Key.Oem4:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "{";
                        default: return "[";
                    }

                    break;
                case Key.Oem6:
                    switch (modifierKeys)
                    {
                        case ModifierKeys.Shift: return "}";
                        default: return "]";
                    }

                    break;

                // Numeric keypad keys and the remaining punctuation keys return one fixed
                // character whatever the modifiers, for example OemPlus always gives "+".
                case Key.Multiply: return "*";
                case Key.Add: return "+";
                case Key.Subtract: return "-";
                case Key.Decimal: return ".";
                case Key.Divide: return "/";
                case Key.Oem1: return ":";
                case Key.OemPlus: return "+";
                case Key.OemComma: return ",";
                case Key.OemPeriod: return ".";
                case Key.Oem2: return "/";
                case Key.Oem3: return "~";
                case Key.Oem5: return "|";
                case Key.Oem7: return "\"";
                case Key.Oem102: return "\\";
                // Any other key adds nothing to the barcode.
                default: return string.Empty;
            }
        }

        /// <summary>
        /// Converts one key press to text and appends it to BarcodeCode, which also restarts the
        /// 900 ms throttle window.
        /// </summary>
        private void OnKeyDown(KeyEventArgs args)
        {
            // Falls back to no modifiers when the event has no keyboard device.
            var modifierKeys = args.KeyboardDevice?.Modifiers ?? ModifierKeys.None;
            // Any newline is removed so it never becomes part of the code.
            var text = ConvertKeyToString(
                args.Key, 
                modifierKeys)
                .Replace("\n", string.Empty);

            // Text is lowercased unless Shift is the only modifier, so Shift+A stays uppercase and
            // a plain A becomes lowercase. An empty result still reassigns the property, so it
            // restarts the throttle too.
            BarcodeCode += modifierKeys == ModifierKeys.Shift ? text : text.ToLower();
        }
        
        /// <summary>
        /// Receives the buffer contents once input has paused for 900 ms.
        /// </summary>
        private void OnBarcodeScanned(string value)
        {
            // Empty values, such as the reset below or the constructor's first assignment, are
            // dropped so no empty scan is published.
            if (string.IsNullOrEmpty(value) == false)
            {
                _logger.Information("Barcode scanned: {BarcodeCode}", value);
                _barcodeScanned.OnNext(value);
                // Clears the buffer for the next scan; this empty value passes through the
                // throttle again and is dropped by the check above.
                BarcodeCode = string.Empty;
            }
        }
    }
}

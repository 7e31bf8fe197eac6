/*
 * Collects keystrokes from a WPF window and turns quick bursts of keys into barcode strings.
 * SubscribeOnKeysPush hooks the window's KeyDown event and sends each key two ways: to KeyAdded as
 * a raw (key, modifiers) pair, and to View_KeyDown. View_KeyDown maps the key to text, appends it
 * to a shared buffer, stamps the time and starts the timer. On each timer tick, Elapsed checks
 * whether the keys have stopped for longer than the delay; if so, it publishes the buffer on
 * Scanned and clears it. SubscribeOnKeysPush must be called before anything is collected, and
 * Dispose detaches the window handlers and stops the timer.
 */
using Serilog;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace Plugin.Sdk.Wpf.Helpers;

/// <summary>
/// Предоставляет функции сканирования штрих-кодов для приложения.
/// </summary>
public sealed class BarcodeScannerService : IDisposable
{
    //  The Time To Wait For The Next Character (Or End Of Barcode)
    private readonly TimeSpan _delay = TimeSpan.FromMilliseconds(900);

    //  The Timer We Use To Allow For Slow Key Presses
    private readonly System.Timers.Timer _processBarcodeTimer;

    //  Our Stop Watch To Measure Scan Times
    private DateTime _lastKeystroke = DateTime.MinValue;

    public BarcodeScannerService()
    {
        _keyAdded = new Subject<(Key Key, ModifierKeys modifierKeys)>();
        _scanned = new Subject<string>();

        // The timer interval is the same 900 ms as the idle gap, and the timer repeats until
        // Elapsed stops it. For keys at 0–200 ms, the tick at 900 ms sees a 700 ms gap and waits;
        // the tick at 1800 ms sees a 1600 ms gap and emits, so a scan comes out between one and
        // two intervals after its last key.
        _processBarcodeTimer = new System.Timers.Timer(_delay.TotalMilliseconds);
        _processBarcodeTimer.Elapsed += Elapsed;

        disposable = new CompositeDisposable();
    }

    /// <summary>
    /// Receives every KeyDown of the hooked window as a (key, modifiers) pair, whether or not it
    /// becomes part of a barcode.
    /// </summary>
    private readonly Subject<(Key Key, ModifierKeys modifierKeys)> _keyAdded;

    /// <summary>
    /// AsObservable lets callers subscribe without being able to push values into the subject.
    /// </summary>
    public IObservable<(Key Key, ModifierKeys modifierKeys)> KeyAdded
    {
        get
        {
            return _keyAdded.AsObservable();
        }
    }

    /// <summary>
    /// Receives each finished buffer that passes the length and whitespace checks in Elapsed.
    /// </summary>
    private readonly Subject<string> _scanned;

    public IObservable<string> Scanned
    {
        get
        {
            return _scanned.AsObservable();
        }
    }

    /// <summary>
    /// Holds the KeyDown subscriptions; disposing it detaches them from the window.
    /// </summary>
    private readonly CompositeDisposable disposable;

    /// <summary>
    /// Each Subscribe on the FromEventPattern observable attaches its own KeyDown handler, so one
    /// call adds two handlers. Each further call adds two more, and all of them are kept until
    /// Dispose.
    /// </summary>
    public void SubscribeOnKeysPush(Window view)
    {
        var keyDownObservable = Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
            h => view.KeyDown += h, h => view.KeyDown -= h);

        var keyPushObservable = keyDownObservable.Select(e =>
        {
            var key = e.EventArgs.Key;
            // The modifiers come from the event's keyboard device; ModifierKeys.None is used when
            // there is none.
            var modifiers = e.EventArgs.KeyboardDevice?.Modifiers ?? ModifierKeys.None;
            return (key, modifiers);
        });

        disposable.Add(keyPushObservable.Subscribe(_keyAdded));
        disposable.Add(keyDownObservable.Subscribe(e => View_KeyDown(e.Sender, e.EventArgs)));
    }

    /// <summary>
    /// This buffer is written by View_KeyDown and read and reset by Elapsed. It starts null, and
    /// appending to null just yields the appended text.
    /// </summary>
    private string? _barcode;

    public void Dispose()
    {
        // The timer stops first, and then the subscriptions are disposed, so the window no longer
        // feeds the buffer. KeyAdded and Scanned are not completed.
        _processBarcodeTimer?.Stop();
        _processBarcodeTimer?.Dispose();

        disposable?.Dispose();
    }

    /// <summary>
    /// Runs on a System.Timers thread-pool thread, so Scanned subscribers are called off the UI
    /// thread. It acts only once the time since the last keystroke is greater than _delay;
    /// otherwise it waits for the next tick.
    /// </summary>
    private void Elapsed(object sender, ElapsedEventArgs e)
    {
        //  Check For Last Keystroke
        if (e.SignalTime - _lastKeystroke > _delay)
        {
            try
            {
                // Stopping the timer here lets View_KeyDown start it fresh, so the next scan's
                // schedule begins at its own first key.
                _processBarcodeTimer.Stop();
                // An empty or whitespace-only buffer is not published, but the finally block still
                // clears it.
                if (!string.IsNullOrWhiteSpace(_barcode))
                {
                    //  Ignore Short Scans
                    if (_barcode.Length < 3)
                        return;

                    Log.Information("Barcode scanned: {Barcode}", _barcode);
                    _scanned.OnNext(_barcode);
                }
            }
            finally
            {
                // The finally block also runs after the short-scan return, so the buffer is reset
                // either way: "ab" is dropped and cleared, while "abc" is published and then
                // cleared.
                _barcode = string.Empty;
            }
        }
    }

    private void View_KeyDown(object sender, KeyEventArgs e)
    {
        //  Append Scanned Character And Restart Timer
        var modifierKeys = e.KeyboardDevice?.Modifiers ?? ModifierKeys.None;
        // Keys that the switch does not map, such as Enter or Tab, give an empty string and add
        // nothing to the buffer.
        var text = ConvertKeyToString(e.Key, modifierKeys).Replace("\n", string.Empty);
        // The check is for Shift alone. With Shift+A the text stays "A"; with no modifier, or with
        // Ctrl+Shift, the text is lowercased, so plain A adds "a".
        _barcode += modifierKeys == ModifierKeys.Shift ? text : text.ToLower();
        _lastKeystroke = DateTime.Now;
        // The timer starts only if it is idle and is not reset on later keys, so the ticks keep to
        // the first key's schedule; the timestamp alone decides when the buffer is complete.
        if (!_processBarcodeTimer.Enabled)
            _processBarcodeTimer.Start();
    }

    /// <summary>
    /// Maps a key to its character on a US-style layout. With exactly Shift, digit keys give the
    /// symbols above them, letters are uppercased, and three Oem keys give their shifted symbol;
    /// all other mapped keys ignore Shift. Numpad digit keys are not listed, so they give an empty
    /// string like every other unlisted key.
    /// </summary>
    private string ConvertKeyToString(Key key, ModifierKeys modifierKeys)
    {
        // A new converter is made on every call and is used only for digit and letter keys.
        KeyConverter converter = new();

        return key switch
        {
            // Символы пробела.
            Key.Space => " ",

            // Символы чисел.
            Key.D0 => modifierKeys == ModifierKeys.Shift ? ")" : converter.ConvertToInvariantString(key),
            Key.D1 => modifierKeys == ModifierKeys.Shift ? "!" : converter.ConvertToInvariantString(key),
            Key.D2 => modifierKeys == ModifierKeys.Shift ? "@" : converter.ConvertToInvariantString(key),
            Key.D3 => modifierKeys == ModifierKeys.Shift ? "#" : converter.ConvertToInvariantString(key),
            Key.D4 => modifierKeys == ModifierKeys.Shift ? "$" : converter.ConvertToInvariantString(key),
            Key.D5 => modifierKeys == ModifierKeys.Shift ? "%" : converter.ConvertToInvariantString(key),
            Key.D6 => modifierKeys == ModifierKeys.Shift ? "^" : converter.ConvertToInvariantString(key),
            Key.D7 => modifierKeys == ModifierKeys.Shift ? "&" : converter.ConvertToInvariantString(key),
            Key.D8 => modifierKeys == ModifierKeys.Shift ? "*" : converter.ConvertToInvariantString(key),
            Key.D9 => modifierKeys == ModifierKeys.Shift ? "(" : converter.ConvertToInvariantString(key),

            // Символы букв.
            Key.A => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.B => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.C => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.D => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.E => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.F => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.G => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.H => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.I => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.J => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.K => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.L => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.M => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.N => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.O => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.P => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.Q => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.R => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.S => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.T => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.U => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.V => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.W => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.X => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.Y => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),
            Key.Z => modifierKeys == ModifierKeys.Shift ? converter.ConvertToInvariantString(key).ToUpper() : converter.ConvertToInvariantString(key),

            // Символы Oem.
            Key.OemMinus => modifierKeys == ModifierKeys.Shift ? "_" : "-",
            Key.Oem4 => modifierKeys == ModifierKeys.Shift ? "{" : "[",
            Key.Oem6 => modifierKeys == ModifierKeys.Shift ? "}" : "]",

            Key.Multiply => "*",
            Key.Add => "+",
            Key.Subtract => "-",
            Key.Decimal => ".",
            Key.Divide => "/",
            Key.Oem1 => ":",
            Key.OemPlus => "+",
            Key.OemComma => ",",
            Key.OemPeriod => ".",
            Key.Oem2 => "/",
            Key.Oem3 => "~",
            Key.Oem5 => "|",
            Key.Oem7 => "\"",
            Key.Oem102 => "\\",
            _ => string.Empty,
        };
    }
}

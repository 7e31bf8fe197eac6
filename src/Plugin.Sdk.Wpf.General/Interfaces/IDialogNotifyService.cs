using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plugin.Sdk.Wpf.Interfaces
{
    /// <summary>
    /// Key presses of the SDK's windows and the barcodes scanned through them.
    /// </summary>
    public interface IDialogNotifyService
    {
        IObservable<KeyEventArgs> KeyDown { get; }

        IObservable<string> BarcodeScanned { get; }

        string BarcodeCode { get; set; }

        /// <summary>
        /// Dispose the result to stop forwarding that window's key presses.
        /// </summary>
        IDisposable CreateKeyDownEvent(Window window);

        IDisposable CreateKeyDownEvent(UserControl control);
    }
}

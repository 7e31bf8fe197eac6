using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Interop;
using System.Windows.Media;

namespace Plugin.Sdk.Wpf.Extensions;

/// <summary>
/// Placing of the SDK's windows.
/// </summary>
public static class WindowExtensions
{
    private const string IikoFrontProcessName = "iikoFront.Net";

    /// <summary>
    /// Centres the window that raised Loaded in the screen's working area.
    /// </summary>
    /// <param name="sender">The window.</param>
    /// <param name="screen">The screen.</param>
    public static void MoveToScreen(this object sender, Screen screen)
    {
        if (sender is not Window window)
        {
            return;
        }

        // The working area is in physical pixels, the window in device-independent units.
        var area = screen.WorkingArea;
        var dpi = VisualTreeHelper.GetDpi(window);
        // ActualWidth is 0 before layout, so this needs the Loaded event. Example: a 2880 px wide
        // area at scale 1.5 is 1920 units; an 800-wide window gets Left 560.
        window.Left = area.Left / dpi.DpiScaleX + (area.Width / dpi.DpiScaleX - window.ActualWidth) / 2;
        window.Top = area.Top / dpi.DpiScaleY + (area.Height / dpi.DpiScaleY - window.ActualHeight) / 2;
    }

    /// <summary>
    /// Makes the main window of the running iikoFront process the window's owner; does nothing when iikoFront isn't running.
    /// </summary>
    /// <param name="window">The window.</param>
    public static void AttachingToIikoWindowProcess(this Window window)
    {
        var processes = Process.GetProcessesByName(IikoFrontProcessName);
        // With several iikoFront processes, the first one returned is used.
        var process = processes.FirstOrDefault();

        if (process == null)
        {
            return;
        }

        // A process without a main window gives a zero handle, which leaves the window without an
        // owner.
        new WindowInteropHelper(window).Owner = process.MainWindowHandle;

        foreach (var item in processes)
        {
            item.Dispose();
        }
    }
}

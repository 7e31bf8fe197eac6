using System.Windows.Forms;

namespace Plugin.Sdk.Wpf.Helpers;

/// <summary>
/// Screens of the machine.
/// </summary>
public static class ScreenHelper
{
    /// <summary>
    /// Returns the primary screen.
    /// </summary>
    public static Screen GetPrimaryScreen() => Screen.PrimaryScreen;
}

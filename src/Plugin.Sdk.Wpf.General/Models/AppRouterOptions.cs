/*
 * Per-window router settings; ModalDialogOptions builds a fresh instance with KeyDownEvent set to
 * Ignore.
 */
using Plugin.Sdk.Wpf.Enums;

namespace Plugin.Sdk.Wpf.Models;

public class AppRouterOptions
{
    public static AppRouterOptions ModalDialogOptions => new()
    {
        KeyDownEvent = KeyDownEventHandle.Ignore
    };

    public KeyDownEventHandle KeyDownEvent { get; set; }
}

namespace Plugin.Sdk.Wpf.Enums
{
    /// <summary>
    /// Whether a window's key presses go to IDialogNotifyService.
    /// </summary>
    public enum KeyDownEventHandle
    {
        Handle,
        /// <summary>
        /// AppRouter then forwards none of the window's keys to the service.
        /// </summary>
        Ignore
    }
}

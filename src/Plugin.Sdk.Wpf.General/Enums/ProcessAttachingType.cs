namespace Plugin.Sdk.Wpf.Enums
{
    /// <summary>
    /// Which process's window owns a dialog.
    /// </summary>
    public enum ProcessAttachingType
    {
        /// <summary>
        /// No process's window becomes the dialog's owner.
        /// </summary>
        None,
        ToIikoFront
    }
}

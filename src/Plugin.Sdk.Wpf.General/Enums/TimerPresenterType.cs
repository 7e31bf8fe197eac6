namespace Plugin.Sdk.Wpf.Enums
{
    /// <summary>
    /// How WaitingButton shows its countdown.
    /// </summary>
    public enum TimerPresenterType
    {
        /// <summary>
        /// The countdown is not shown.
        /// </summary>
        None,
        Text,
        Circle
    }
}

/*
 * Severity levels of a status panel, from none to error.
 */
namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// 状态
    /// </summary>
    public enum StatusPanelState
    {
        None,
        Info,
        Warning,
        Error
    }
}

using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// StatusPanel 视图模型
    /// </summary>
    public class StatusPanelViewModel : ReactiveObject
    {
        /// <summary>
        /// 文本
        /// </summary>
        [Reactive]
        public string Text { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [Reactive]
        public StatusPanelState State { get; set; }
    }
}

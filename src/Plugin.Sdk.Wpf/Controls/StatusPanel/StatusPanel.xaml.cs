/*
 * Shows one status text in one of four regions (None, Warning, Info, Error), picked by a state
 * value. The Text and State dependency properties push their new values into a
 * StatusPanelViewModel that the constructor creates. While the control is activated, ReactiveUI
 * one-way bindings copy the view model's Text into all four text blocks. They also make visible
 * only the border and text block whose state matches the view model's State.
 */
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// StatusPanel.xaml 的交互逻辑
    /// </summary>
    public partial class StatusPanel : UserControl, IViewFor<StatusPanelViewModel>
    {
        /// <summary>
        /// Registered without a change callback, so assigning a different view model does not copy
        /// the current Text or State into it; they reach it only on their next change.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            "ViewModel",
            typeof(StatusPanelViewModel),
            typeof(StatusPanel));

        /// <summary>
        /// Change callbacks run only when the value actually differs, so setting the same text
        /// again does not reach the view model.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            "Text",
            typeof(string),
            typeof(StatusPanel),
            new PropertyMetadata(OnTextChanged));

        /// <summary>
        /// The default is the default value of StatusPanelState, and the callback forwards only
        /// later changes to the view model.
        /// </summary>
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register(
           "State",
           typeof(StatusPanelState),
           typeof(StatusPanel),
           new PropertyMetadata(OnStateChanged));

        /// <summary>
        /// ViewModel
        /// </summary>
        public StatusPanelViewModel ViewModel
        {
            get => (StatusPanelViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// ViewModel
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A null value passes the cast; an object of another type throws InvalidCastException.
            set => ViewModel = (StatusPanelViewModel)value;
        }

        /// <summary>
        /// 文本
        /// </summary>
        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        /// <summary>
        /// 状态
        /// </summary>
        public StatusPanelState State
        {
            get => (StatusPanelState)GetValue(StateProperty);
            set => SetValue(StateProperty, value);
        }

        /// <summary>
        /// 文本 属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnTextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The check skips senders that are not a StatusPanel and panels whose ViewModel is
            // null; in that case the new value is dropped, not kept for later.
            if ((sender as StatusPanel)?.ViewModel != null)
            {
                (sender as StatusPanel).ViewModel.Text = (string)e.NewValue;
            }
        }

        /// <summary>
        /// 状态属性改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnStateChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if ((sender as StatusPanel)?.ViewModel != null)
            {
                (sender as StatusPanel).ViewModel.State = (StatusPanelState)e.NewValue;
            }
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        public StatusPanel()
        {
            // Must run first so that the named text blocks and borders exist before the bindings
            // refer to them.
            InitializeComponent();

            // Created before any XAML attribute on a usage of this control is applied, so Text and
            // State set there reach this view model.
            ViewModel = new StatusPanelViewModel();

            // The bindings are created on each activation and disposed on deactivation.
            this.WhenActivated(disposable =>
            {
                // All four text blocks show the same text; only their visibility differs.
                this.OneWayBind(ViewModel, x => x.Text, c => c.ErrorTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Text, c => c.InfoTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Text, c => c.WarningTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Text, c => c.NoneTextBlock.Text).DisposeWith(disposable);

                // For example, with State equal to Warning, WarningBorder and WarningTextBlock
                // become Visible and the other six elements Collapsed.
                this.OneWayBind(ViewModel, x => x.State, c => c.NoneBorder.Visibility, x => GetVisibilityFromState(StatusPanelState.None, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.WarningBorder.Visibility, x => GetVisibilityFromState(StatusPanelState.Warning, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.InfoBorder.Visibility, x => GetVisibilityFromState(StatusPanelState.Info, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.ErrorBorder.Visibility, x => GetVisibilityFromState(StatusPanelState.Error, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.NoneTextBlock.Visibility, x => GetVisibilityFromState(StatusPanelState.None, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.WarningTextBlock.Visibility, x => GetVisibilityFromState(StatusPanelState.Warning, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.InfoTextBlock.Visibility, x => GetVisibilityFromState(StatusPanelState.Info, x)).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.State, c => c.ErrorTextBlock.Visibility, x => GetVisibilityFromState(StatusPanelState.Error, x)).DisposeWith(disposable);
            });

            // If no ResourceService is registered, the theme step is skipped and the control keeps
            // its own resources.
            var resourceService = Locator.Current?.GetService<ResourceService>();
            resourceService?.SetTheme(Resources);
        }

        /// <summary>
        /// 根据状态获取可视化
        /// </summary>
        /// <param name="targetState"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        private Visibility GetVisibilityFromState(StatusPanelState targetState, StatusPanelState state)
        {
            // Collapsed rather than Hidden, so the regions that do not match take no layout space.
            if (targetState == state)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }
        }
    }
}

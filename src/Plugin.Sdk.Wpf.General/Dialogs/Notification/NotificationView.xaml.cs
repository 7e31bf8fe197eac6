/*
 * Shows a notification dialog with a title, a description and one continue button. Once the view
 * is activated, Title, Description and ContinueButtonText flow one way from NotificationViewModel
 * into the controls, and ContinueCommand drives the button; these bindings are disposed on
 * deactivation. At construction the theme from a ResourceService is applied to the control's
 * resources when the Splat locator has one registered.
 */
using System.Reactive.Disposables;
using System.Windows;
using System.Windows.Controls;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Dialogs.Notification
{
    public partial class NotificationView : UserControl, IViewFor<NotificationViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty =
                DependencyProperty.Register(nameof(ViewModel), typeof(NotificationViewModel), typeof(NotificationView));

        public NotificationView()
        {
            InitializeComponent();
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.Title, x => x.TitleTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Description, x => x.DescriptionTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.ContinueButtonText, x => x.ContinueButton.Content).DisposeWith(disposable);
                this.BindCommand(ViewModel, viewModel => viewModel.ContinueCommand, view => view.ContinueButton).DisposeWith(disposable);
            });
            var resourceService = Locator.Current?.GetService<ResourceService>();
            resourceService?.SetTheme(Resources);
        }

        public NotificationViewModel ViewModel
        {
            get => (NotificationViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        /// <summary>
        /// Untyped access for ReactiveUI goes through the typed dependency property, so assigning
        /// an object of another type throws InvalidCastException.
        /// </summary>
        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (NotificationViewModel)value;
        }
    }
}

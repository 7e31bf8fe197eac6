/*
 * The router view's constructor attaches the AppRouterScreen view model and gives it a reference
 * back to this view. On activation it binds the screen's RoutingState to the RoutedViewHost.
 * Unless key handling is set to Ignore, it also feeds this view's key presses into the dialog
 * notify service.
 */
using System.Reactive.Disposables;
using System.Windows;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Models;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.Views
{
    /// <summary>
    /// Interaction logic for AppRouter.xaml
    /// </summary>
    public partial class AppRouter : IViewFor<AppRouterScreen>
    {
        /// <summary>
        /// ViewModel dependency Property
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(AppRouterScreen), typeof(AppRouter));

        public AppRouter(AppRouterScreen appRouterViewModel, AppRouterOptions options, IDialogNotifyService notifyService)
        {
            InitializeComponent();

            ViewModel = appRouterViewModel;
            // The screen's Load uses this reference to activate the view, so it is set right after
            // the view model.
            ViewModel.View = this;

            // The binding and the key subscription are disposed when the view deactivates and are
            // created again on the next activation.
            this.WhenActivated(disposables =>
            {
                this.OneWayBind(ViewModel, x => x.Router, x => x.RoutedViewHost.Router)
                    .DisposeWith(disposables);

                if (options.KeyDownEvent != KeyDownEventHandle.Ignore)
                {
                    notifyService
                        .CreateKeyDownEvent(this)
                        .DisposeWith(disposables);
                }
            });
        }

        public AppRouterScreen ViewModel
        {
            get => (AppRouterScreen)GetValue(ViewModelProperty);

            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;

            set => ViewModel = (AppRouterScreen)value;
        }
    }
}

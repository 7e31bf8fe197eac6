// Stand-in for ReactiveUI.RoutedViewHost (ReactiveUI.WPF package, not served here).
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://reactiveui.net", "ReactiveUI")]

namespace ReactiveUI
{
    /// <summary>
    /// Shows the view of the router's current view model.
    /// </summary>
    public class RoutedViewHost : ContentControl
    {
        public static readonly DependencyProperty RouterProperty = DependencyProperty.Register(
            nameof(Router), typeof(RoutingState), typeof(RoutedViewHost), new PropertyMetadata(OnRouterChanged));

        private IDisposable _subscription;

        public RoutingState Router
        {
            get => (RoutingState)GetValue(RouterProperty);
            set => SetValue(RouterProperty, value);
        }

        private static void OnRouterChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var host = (RoutedViewHost)sender;
            host._subscription?.Dispose();
            host._subscription = (e.NewValue as RoutingState)?.CurrentViewModel.Subscribe(host.Show);
        }

        private void Show(IRoutableViewModel viewModel)
        {
            // A null view model leaves Content null here, whereas ReactiveUI's RoutedViewHost
            // shows its DefaultContent instead.
            var view = viewModel == null ? null : ViewLocator.Current.ResolveView(viewModel);
            if (view != null)
            {
                view.ViewModel = viewModel;
            }

            Content = view;
        }
    }
}

/*
 * Holds the routing state for the router view and, when constructed, starts a load command that
 * activates that view on the main thread.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : ReactiveObject, IScreen
    {
        public AppRouterScreen()
        {
            Router = new RoutingState();

            LoadCommand = ReactiveCommand.CreateFromObservable(LoadObservable);

            LoadCommand
                .Execute()
                .RunAsync(CancellationToken.None);
        }

        public RoutingState Router { get; }

        public AppRouter View { get; internal set; }

        public ReactiveCommand<Unit, Unit> LoadCommand { get; }

        public IObservable<Unit> LoadObservable()
        {
            return Observable.Start(Load, RxApp.MainThreadScheduler);
        }

        /// <summary>
        /// Reads View, which AppRouter's constructor assigns, so View must be set before this
        /// scheduled call runs. Activation goes through the view's dispatcher after a 500 ms pause.
        /// </summary>
        private void Load()
        {
            View.Dispatcher.Invoke(() =>
            {
                Thread.Sleep(500);
                View.Activate();
            });
        }
    }
}

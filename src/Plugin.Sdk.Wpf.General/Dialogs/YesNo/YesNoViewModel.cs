/*
 * Backs a yes/no dialog. Each of the two commands passes the choice to the caller's callback as
 * true or false, then closes the host view and releases the command error subscriptions. The
 * callback and the close both run through the view's dispatcher, so the callback runs on the UI
 * thread. The host screen must be an AppRouterScreen with a view. There is no closing flag, so
 * every press invokes the callback.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using Splat;

namespace Plugin.Sdk.Wpf.Dialogs.YesNo
{
    public sealed class YesNoViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly Action<Boolean> _pressAction;

        public YesNoViewModel(ILogger logger, IScreen screen, String title, String description, String yesButtonText,
            String noButtonText, Action<Boolean> pressAction)
        {
            _logger = logger;
            HostScreen = screen;
            Title = title;
            Description = description;
            YesButtonText = yesButtonText;
            NoButtonText = noButtonText;
            _pressAction = pressAction;

            PressYesCommand = ReactiveCommand.CreateFromObservable(PressYes);
            PressNoCommand = ReactiveCommand.CreateFromObservable(PressNo);

            var disposables = new CompositeDisposable();

            // Exceptions from either command are logged here instead of going to ReactiveUI's
            // default exception handler.
            disposables.Add(PressYesCommand.ThrownExceptions.Subscribe(ex => { Log.Error(ex, ex.Message); }));

            disposables.Add(PressNoCommand.ThrownExceptions.Subscribe(ex => { Log.Error(ex, ex.Message); }));

            _disposables = disposables;
        }

        public ReactiveCommand<Unit, Unit> PressYesCommand { get; }
        public ReactiveCommand<Unit, Unit> PressNoCommand { get; }

        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen)!.View.Dispatcher;

        public String UrlPathSegment { get; } = nameof(YesNoViewModel);

        public IScreen HostScreen { get; }

        [Reactive] public String Title { get; set; }

        [Reactive] public String Description { get; set; }

        [Reactive] public String YesButtonText { get; set; }

        [Reactive] public String NoButtonText { get; set; }

        public IObservable<Unit> PressYes()
        {
            // Observable.Start runs this body off the UI thread by default, and Dispatcher.Invoke
            // blocks that thread until the UI work is done.
            return Observable.Start(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        _pressAction.Invoke(true);
                    }
                    finally
                    {
                        (HostScreen as AppRouterScreen).View.Close();
                        // The finally block closes and disposes even when the callback throws;
                        // Dispatcher.Invoke then rethrows, and the exception reaches
                        // PressYesCommand.ThrownExceptions.
                        _disposables.Dispose();
                    }
                });
            });
        }

        public IObservable<Unit> PressNo()
        {
            return Observable.Start(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        // Same path as PressYes, but the callback receives false.
                        _pressAction.Invoke(false);
                    }
                    finally
                    {
                        (HostScreen as AppRouterScreen).View.Close();
                        _disposables.Dispose();
                    }
                });
            });
        }
    }
}

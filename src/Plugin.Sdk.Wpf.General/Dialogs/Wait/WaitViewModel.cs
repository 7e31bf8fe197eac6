/*
 * Runs a wait dialog that counts elapsed time and polls a check supplied by the caller until the
 * check reports done or the user cancels. A one-second timer advances Timer. A second timer starts
 * after ten seconds, repeats every five, runs the check on a pool thread and fires CompleteCommand
 * when the check returns true. Cancel and Complete share the _isClosing flag, so only the first of
 * them shows its status text, runs its callback, closes the host view and disposes the timers. The
 * host screen must be an AppRouterScreen with a view, because both the dispatcher and the close
 * call come from it.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Threading;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using Splat;

namespace Plugin.Sdk.Wpf.Dialogs.Wait
{
    public class WaitViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
    {
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly Func<Boolean> _isComplete;
        private readonly Action _onCancel;
        private readonly Action _onComplete;
        /// <summary>
        /// 0 while the dialog is open; the first Cancel or Complete sets it to 1 through
        /// Interlocked.Exchange, and it is never reset.
        /// </summary>
        private int _isClosing;

        public WaitViewModel(ILogger logger, IScreen screen, String title, String description, String cancelButtonText,
            Func<Boolean> isComplete, Action onCancel, Action onComplete)
        {
            _logger = logger;
            _isComplete = isComplete;
            _onCancel = onCancel;
            _onComplete = onComplete;

            Title = title;
            Description = description;
            CancelButtonText = cancelButtonText;
            StatusMessage = string.Empty;
            HostScreen = screen;

            CancelCommand = ReactiveCommand.CreateFromObservable(Cancel);
            CompleteCommand = ReactiveCommand.CreateFromObservable(Complete);

            var disposables = new CompositeDisposable();


            // Command exceptions are logged here instead of going to ReactiveUI's default
            // exception handler.
            disposables.Add(CancelCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }));

            disposables.Add(CompleteCommand.ThrownExceptions.Subscribe(ex => { _logger.Error(ex, ex.Message); }));

            // The first tick fires at once, so Timer shows 00:01 straight away and n+1 seconds
            // after n seconds.
            disposables.Add(Observable.Timer(TimeSpan.FromSeconds(0), TimeSpan.FromSeconds(1), RxApp.MainThreadScheduler)
                .Subscribe(_ => { Timer += TimeSpan.FromSeconds(1); }));

            // Checks run at 10 s, then at 15 s, 20 s and so on; each runs on the thread pool, so a
            // slow _isComplete does not block the UI thread.
            disposables.Add(Observable.Timer(TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(5), RxApp.MainThreadScheduler)
                .Subscribe(x =>
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            // The command is started without being awaited; a repeated true result
                            // has no further effect because Complete acts only while _isClosing is
                            // 0.
                            if (_isComplete.Invoke()) CompleteCommand.Execute().RunAsync(CancellationToken.None);
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, ex.Message);
                        }
                    });
                }));

            _disposables = disposables;
        }
        
        [Reactive] public String Title { get; set; }

        [Reactive] public String Description { get; set; }

        [Reactive] public String CancelButtonText { get; set; }

        [Reactive] public TimeSpan Timer { get; set; }

        [Reactive] public String StatusMessage { get; set; }

        [Reactive] public DrawingImage QrCodeSource { get; set; }

        /// <summary>
        /// Throws NullReferenceException if the host screen is not an AppRouterScreen; the ! only
        /// silences the compiler's null warning.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen)!.View.Dispatcher;

        public String UrlPathSegment { get; } = nameof(WaitViewModel);

        public IScreen HostScreen { get; }

        public ReactiveCommand<Unit, Unit> CancelCommand { get; }
        public ReactiveCommand<Unit, Unit> CompleteCommand { get; }

        public IObservable<Unit> Cancel()
        {
            // The body runs on a pool thread so the sleep does not freeze the UI. The returned
            // observable completes when this outer task ends, before the callback and the close
            // have run.
            return Observable.StartAsync(() => Task.Factory.StartNew(() =>
            {
                // Only the call that changes the flag from 0 to 1 goes on; any later Cancel or
                // Complete does nothing.
                if (Interlocked.Exchange(ref _isClosing, 1) == 0)
                {
                    Dispatcher.Invoke(() => { StatusMessage = "Отмена"; });
                    // Keeps the status text on screen for 300 ms before the callback and the close
                    // run.
                    Thread.Sleep(300);

                    Task.Run(() =>
                    {
                        try
                        {
                            // A throwing callback is only logged, and the dialog still closes
                            // afterwards.
                            _onCancel.Invoke();
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, ex.Message);
                        }
                        
                        Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                (HostScreen as AppRouterScreen).View.Close();
                            }
                            finally
                            {
                                // Stops both timers and the error subscriptions even if Close
                                // throws.
                                _disposables.Dispose();
                            }
                        });
                    });
                }
            }), RxApp.MainThreadScheduler);
        }
        
        /// <summary>
        /// Follows the same sequence as Cancel, but with the done text, a 250 ms pause and
        /// _onComplete.
        /// </summary>
        public IObservable<Unit> Complete()
        {
            return Observable.StartAsync(() => Task.Factory.StartNew(() =>
            {
                if (Interlocked.Exchange(ref _isClosing, 1) == 0)
                {
                    Dispatcher.Invoke(() => { StatusMessage = "Готово"; });
                    Thread.Sleep(250);

                    Task.Run(() =>
                    {
                        try
                        {
                            _onComplete.Invoke();
                        }
                        catch (Exception ex)
                        {
                            _logger.Error(ex, ex.Message);
                        }
                        
                        Dispatcher.Invoke(() =>
                        {
                            try
                            {
                                (HostScreen as AppRouterScreen).View.Close();
                            }
                            finally
                            {
                                _disposables.Dispose();
                            }
                        });
                    });
                }
            }), RxApp.MainThreadScheduler);
        }
    }
}

/*
 * Holds the state of a button that runs Command when clicked, shows a per-second countdown, and
 * then restores its caption. Text is mirrored into Content on every change. Click rewrites Content
 * and IsEnabled from a task-pool thread through the view's Dispatcher.
 */
using Plugin.Sdk.Wpf.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Sdk.Wpf.Controls
{
    public class WaitingButtonViewModel : ReactiveObject
    {
        private readonly WaitingButton _view;

        public WaitingButtonViewModel(WaitingButton view)
        {
            _view = view;

            // A no-op default, so Click and IsEnabled work before the view supplies a command.
            Command = ReactiveCommand.Create(() => { });
            ClickCommand = ReactiveCommand.CreateFromObservable(Click);
            IsEnabled = Command.CanExecute;

            var subscriptions = new CompositeDisposable();

            var textSubscription = this.WhenAnyValue(vm => vm.Text)
                .Subscribe(item =>
                {
                    Content = item;
                });

            // Errors thrown during Click are observed here and ignored.
            var clickSubscription = ClickCommand.ThrownExceptions
                .Subscribe(_ =>
                {
                });

            subscriptions.Add(textSubscription);
            subscriptions.Add(clickSubscription);
        }

        #region Свойства

        [Reactive] public string Text { get; set; }
        [Reactive] public string Content { get; set; }
        [Reactive] public int SecondsToWait { get; set; }
        [Reactive] public TimerPresenterType TimerPresenter { get; set; }
        [Reactive] public IObservable<bool> IsEnabled { get; set; }

        #endregion

        #region Команды

        public ReactiveCommand<Unit, Unit> ClickCommand { get; set; }
        public ReactiveCommand<Unit, Unit> Command { get; set; }

        #endregion

        #region Обозреватели

        /// <summary>
        /// During a click IsEnabled follows the inverse of ClickCommand.IsExecuting, so the button
        /// stays disabled until the countdown ends. The finally block restores Command.CanExecute
        /// even if the loop throws.
        /// </summary>
        public IObservable<Unit> Click() =>
            Observable.StartAsync(async () =>
            {
                await Task.Factory.StartNew(() =>
                {
                    try
                    {
                        _view.Dispatcher.Invoke(() =>
                        {
                            IsEnabled = ClickCommand.IsExecuting.Select(item => !item);
                        });
                        // Command is started and not awaited, so the countdown runs alongside it.
                        Command?.Execute().RunAsync(CancellationToken.None);

                        var secs = SecondsToWait;

                        // For example, SecondsToWait 3 shows 3, 2 and 1 seconds, one second each,
                        // then restores Text. A value of zero or less skips the countdown.
                        while (secs > 0)
                        {
                            _view.Dispatcher.Invoke(() =>
                            {
                                Content = $"{secs} сек.";
                            });

                            // This blocks the worker thread, not the UI thread.
                            Thread.Sleep(TimeSpan.FromSeconds(1));
                            secs -= 1;
                        }

                        _view.Dispatcher.Invoke(() =>
                        {
                            Content = Text;
                        });
                    }
                    finally
                    {
                        _view.Dispatcher.Invoke(() =>
                        {
                            IsEnabled = Command?.CanExecute;
                        });
                    }
                });
            }, RxApp.MainThreadScheduler);

        #endregion
    }
}

/*
 * Holds the state of the diagnostics dialog and runs the supplied diagnostic delegate.
 * DiagnosticCommand runs that delegate on the thread pool, and ToProperty publishes its result as
 * DiagnosticsItems, which stays null until the first run finishes. ContinueCommand marshals
 * CloseWithResult onto the host view's dispatcher, which closes the window and disposes the
 * exception-logging subscriptions. Failures of either command are logged rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using DynamicData;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using TerminalMonitoring.Sdk.Models;
using Plugin.Sdk.Wpf.ViewModels;
using System.Threading.Tasks;

namespace Plugin.Sdk.Wpf.Dialogs.Diagnostics
{
    /// <summary>
    /// ViewModel окна диагностики
    /// </summary>
    public sealed class DiagnosticsViewModel : ReactiveObject, IRoutableViewModel, Splat.IEnableLogger
    {
        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;
        private readonly Func<IEnumerable<DiagnosticItem>> _diagnosticAction;
        private readonly ObservableAsPropertyHelper<IEnumerable<DiagnosticItem>> _diagnosticsItems;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DiagnosticsViewModel(ILogger logger, IScreen screen, string title, string description,
            string continueButtonText, Func<IEnumerable<DiagnosticItem>> diagnosticAction)
        {
            // The logger may be null, so every use of it below is null-conditional.
            _logger = logger;
            _diagnosticAction = diagnosticAction;
            HostScreen = screen;
            Title = title;
            Description = description;
            ContinueButtonText = continueButtonText;

            DiagnosticCommand = ReactiveCommand.CreateFromObservable(Diagnostic);

            ContinueCommand = ReactiveCommand.CreateFromObservable(Continue);

            // Publishing through RxApp.MainThreadScheduler raises the DiagnosticsItems change on
            // the UI thread, even though the delegate itself runs on a worker thread.
            _diagnosticsItems = DiagnosticCommand.ToProperty(this, x => x.DiagnosticsItems, scheduler: RxApp.MainThreadScheduler);

            // These subscriptions observe ThrownExceptions so that command failures are logged;
            // they stay alive until CloseWithResult disposes them.
            _disposables = new CompositeDisposable
            {
                ContinueCommand.ThrownExceptions.Subscribe(ex =>
                {
                    _logger?.Error(ex, ex.Message);
                }),

                DiagnosticCommand.ThrownExceptions.Subscribe(ex =>
                {
                    _logger?.Error(ex, ex.Message);
                })
            };
        }

        public IEnumerable<DiagnosticItem> DiagnosticsItems => _diagnosticsItems.Value;

        public ReactiveCommand<Unit, Unit> ContinueCommand { get; }

        public ReactiveCommand<Unit, IEnumerable<DiagnosticItem>> DiagnosticCommand { get; }

        /// <summary>
        /// This is null when HostScreen is not an AppRouterScreen, and then Continue does nothing.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;

        public string UrlPathSegment => nameof(DiagnosticsViewModel);

        public IScreen HostScreen { get; }

        [Reactive] public string Title { get; set; }

        [Reactive] public string Description { get; set; }

        [Reactive] public string ContinueButtonText { get; set; }

        /// <summary>
        /// Метод продолжения (закрытие окна)
        /// </summary>
        public IObservable<Unit> Continue() =>
            Observable.Start(() => Dispatcher?.Invoke(CloseWithResult));

        /// <summary>
        /// Метод тестирования
        /// </summary>
        public IObservable<IEnumerable<DiagnosticItem>> Diagnostic() =>
            Observable.StartAsync(() =>
                Task.Run(() => _diagnosticAction.Invoke()));

        private void CloseWithResult()
        {
            try
            {
                if (!(HostScreen is AppRouterScreen screen))
                    return;

                screen.View.Close();
            }
            finally
            {
                // Disposing in finally ends the exception logging even if Close throws, so later
                // command errors are no longer logged by this view model.
                _disposables?.Dispose();
            }
        }
    }
}

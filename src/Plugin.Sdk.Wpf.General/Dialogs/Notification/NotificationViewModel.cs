/*
 * Drives a notification dialog that shows a title, a description and the text for a continue
 * button. ContinueCommand runs Continue, which closes the host AppRouterScreen's view on that
 * view's dispatcher. It then disposes the subscription that logs the command's exceptions.
 * HostScreen must be an AppRouterScreen for Dispatcher and Continue to work.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Windows.Threading;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using Plugin.Sdk.Wpf.ViewModels;

namespace Plugin.Sdk.Wpf.Dialogs.Notification
{
    public sealed class NotificationViewModel : ReactiveObject, IRoutableViewModel
    {
        #region Services

        private readonly CompositeDisposable _disposables;
        private readonly ILogger _logger;

        #endregion

        public NotificationViewModel(ILogger logger, IScreen screen, string title, string description, string continueButtonText)
        {
            _logger = logger;

            HostScreen = screen;

            Title = title;
            Description = description;
            ContinueButtonText = continueButtonText;

            ContinueCommand = ReactiveCommand.CreateFromObservable(Continue);

            var disposable = new CompositeDisposable();

            // Failures from Continue come out through ThrownExceptions rather than the caller.
            // This subscription logs them and is held in _disposables until the dialog closes.
            disposable.Add(ContinueCommand.ThrownExceptions.Subscribe(ex =>
            {
                Log.Error(ex, ex.Message);
            }));

            _disposables = disposable;
        }


        #region Commands

        public ReactiveCommand<Unit, Unit> ContinueCommand { get; }

        #endregion

        #region Methods

        /// <summary>
        /// The dispatcher comes from the host view. Because of the "as" cast, a host that is not an
        /// AppRouterScreen makes this throw a NullReferenceException.
        /// </summary>
        public Dispatcher Dispatcher => (HostScreen as AppRouterScreen).View.Dispatcher;

        #endregion

        #region IRoutableViewModel implementation

        public string UrlPathSegment => nameof(NotificationViewModel);

        public IScreen HostScreen { get; }

        #endregion

        #region Properties

        [Reactive]
        public string Title { get; set; }

        [Reactive]
        public string Description { get; set; }

        [Reactive]
        public string ContinueButtonText { get; set; }

        #endregion

        #region Methods

        public IObservable<Unit> Continue()
        {
            // Observable.Start runs the work off the UI thread, so Dispatcher.Invoke moves Close
            // onto the view's thread.
            return Observable.Start(() =>
            {
                Dispatcher.Invoke(() =>
                {
                    try
                    {
                        (HostScreen as AppRouterScreen).View.Close();
                    }
                    finally
                    {
                        // Because this is in finally, disposal happens even if Close throws. After
                        // it, command exceptions are no longer logged.
                        _disposables.Dispose();
                    }
                });
            });
        }

        #endregion
    }
}

using System.Reactive;
using ReactiveUI;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using Plugin.Sdk.Wpf.Dialogs.InputDevice.Base;
using Plugin.Sdk.Wpf.ViewModels;
using Serilog;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace Plugin.Sdk.Wpf.Dialogs.Notification
{
	public class NotificationViewModel : ReactiveObject, IRoutableViewModel
	{
		private readonly CompositeDisposable _disposables;
		private readonly ILogger _logger;

		public Dispatcher? Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;
		public string UrlPathSegment => nameof(Notification);
		public IScreen HostScreen { get; }
		public ReactiveCommand<Unit, Unit> ContinueCommand { get; }
		public string Title { get; }
		public string Description { get; }
		public string ContinueButtonText { get; }

		public NotificationViewModel(ILogger logger, IScreen screen, string title, string description, string continueButtonText)
		{
			_logger = logger;
			HostScreen = screen;
			Title = title;
			Description = description;
			ContinueButtonText = continueButtonText;
			ContinueCommand = ReactiveCommand.CreateFromObservable(Execute);
			var disposable = new CompositeDisposable
			{
				ContinueCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
			};
			_disposables = disposable;
		}

		public IObservable<Unit> Execute()
		{
			return Observable.Start(() =>
			{
				Dispatcher!.Invoke(() =>
				{
					try
					{
						var f = HostScreen as AppRouterScreen;
						f!.View.Close();
					}
					finally
					{
						_disposables.Dispose();
					}
				});
			});
		}
	}
}

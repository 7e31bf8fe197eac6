/*
 * Code-behind for the numeric input dialog, where the view model owns the text and the TextBox
 * never edits itself. While the view is active, the view model's description, its Cancel and OK
 * commands and its TextValue are bound, and TextValue is shown through a presenter chosen by
 * PresenterType. Keyboard input is caught in the two preview handlers: typed characters pass a
 * whitelist and go to AppendChar, editing keys map to view model calls, and a paste is checked and
 * written straight to TextValue.
 */
using Plugin.Sdk.Wpf.Converters.Presenters;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Plugin.Sdk.Wpf.Dialogs.Numpad
{
	public partial class NumpadView : UserControl, IViewFor<NumpadViewModel>
	{
		public static readonly DependencyProperty ViewModelProperty =
		        DependencyProperty.Register(nameof(ViewModel), typeof(NumpadViewModel), typeof(NumpadView));

		public NumpadView()
		{
			InitializeComponent();
			this.WhenActivated(disposable =>
			{
				this.OneWayBind(ViewModel, vm => vm.Description, v => v.DescriptionLabel.Content).DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.CancelCommand, v => v.CancelButton).DisposeWith(disposable);
				this.BindCommand(ViewModel, vm => vm.OkCommand, v => v.OkButton).DisposeWith(disposable);
				// PresenterType is read on each update, so PinCode, PhoneNumber and Password show
				// a formatted form of the raw text, while other types show it as is, with null
				// shown as empty.
				this.OneWayBind(ViewModel, vm => vm.TextValue, v => v.InputTextBox.Text, x =>
				{
					if (ViewModel.PresenterType == InputPresenterType.PinCode)
					{
						return new PinCodePresenter().Convert(x);
					}
					if (ViewModel.PresenterType == InputPresenterType.PhoneNumber)
					{
						return new PhonePresenter().Convert(x);
					}
					if (ViewModel.PresenterType == InputPresenterType.Password)
					{
						return new PasswordPresenter().Convert(x);
					}
					return !string.IsNullOrEmpty(x) ? x : string.Empty;
				}).DisposeWith(disposable);
				// With ShowExtendLine true the extra line of symbol keys is visible and the panel
				// next to zero is collapsed; the next binding does the opposite, so exactly one of
				// the two panels shows.
				this.OneWayBind(ViewModel, vm => vm.ShowExtendLine,
				        v => v.CommandsNewLineStackPanel.Visibility,
				        haveSpecSymbols => haveSpecSymbols ? Visibility.Visible : Visibility.Collapsed)
				    .DisposeWith(disposable);
				this.OneWayBind(ViewModel, vm => vm.ShowExtendLine,
				        v => v.CommandsNearZeroStackPanel.Visibility,
				        haveSpecSymbols => haveSpecSymbols ? Visibility.Collapsed : Visibility.Visible)
				    .DisposeWith(disposable);
			});

			var resourceService = Locator.Current?.GetService<ResourceService>();
			resourceService?.SetTheme(Resources);
		}

		public NumpadViewModel ViewModel
		{
			get => (NumpadViewModel)GetValue(ViewModelProperty);
			set => SetValue(ViewModelProperty, value);
		}

		object? IViewFor.ViewModel
		{
			get => ViewModel;
			set => ViewModel = (NumpadViewModel)value!;
		}

		private void TextValue_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return)
			{
				// RunAsync starts the command without waiting for it, so the handler returns at
				// once.
				ViewModel.OkCommand.Execute().RunAsync(CancellationToken.None);
				e.Handled = true;
				return;
			}

			if((e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.V))
			{
				// A paste replaces the whole value. Dates must parse as DateTime and are stored as
				// dd.MM.yyyy; other text is cut to MaxLength and kept only if it then parses as
				// long, e.g. MaxLength 4 turns "123456" into "1234".
				var textFromClipboard = Clipboard.GetText().Trim();
				if (ViewModel.PresenterType == InputPresenterType.Date)
				{
					if (DateTime.TryParse(textFromClipboard, out var dateTime))
					{
						ViewModel!.TextValue = dateTime.ToString("dd.MM.yyyy");
					}
				}
				else
				{
					if (textFromClipboard.Length > ViewModel!.MaxLength)
					{
						textFromClipboard = textFromClipboard.Substring(0, ViewModel.MaxLength);
					}
					if (long.TryParse(textFromClipboard, out long res))
					{
						ViewModel.TextValue = textFromClipboard;
					}
				}
				
				e.Handled = true;
				return;
			}
			if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.Z))
			{
				e.Handled = true;
				return;
			}
			if ((e.KeyboardDevice.Modifiers == ModifierKeys.Control && e.Key == Key.A))
			{
				InputTextBox.SelectAll();
				e.Handled = true;
				return;
			}
			if (e.Key == Key.Delete)
			{
				ViewModel?.RemoveChar();
				e.Handled = true;
				return;
			}
			if (e.Key == Key.Back)
			{
				ViewModel?.RemoveChar();
				e.Handled = true;
				return;
			}
			if (e.Key == Key.Space)
			{
				e.Handled = true;
				return;
			}
		}

		/// <summary>
		/// Every text input is marked handled, so only AppendChar changes the value; only single
		/// digits and the two current special symbols reach it.
		/// </summary>
		private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			var arabicNumbers = new[] { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", ViewModel.SpecialSym1, ViewModel.SpecialSym2 };
			var text = e.Text;
			if (arabicNumbers.Contains(text))
			{
				ViewModel.AppendChar(text);
			}
			e.Handled = true;
		}

		private void virtualnumpad_Loaded(object sender, RoutedEventArgs e)
		{
			InputTextBox.Focus();
		}
	}
}

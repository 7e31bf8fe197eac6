/*
 * Holds the state of the numeric input dialog: the raw TextValue, the input kind, a length limit
 * and up to two extra symbol keys. The constructor picks the symbols and the extra key line for
 * each PresenterType, and a TextValue subscription keeps decimal input in comma form. AppendChar
 * and RemoveChar edit the text key by key, with their own rules for dates and phone numbers. OK
 * parses the text and hands it to the caller's callback before closing the host view, Cancel only
 * closes, and both dispose the subscriptions afterwards.
 */
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Input;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using Splat;
using Dispatcher = System.Windows.Threading.Dispatcher;

namespace Plugin.Sdk.Wpf.Dialogs.Numpad
{
	public class NumpadViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger
	{
		public ICommand InsertCharCommand { get; set; }
		
		public ReactiveCommand<Unit, Unit> CancelCommand { get; set; }
		public ReactiveCommand<Unit, Unit> OkCommand { get; set; }

		private readonly CompositeDisposable _disposables;
		private readonly ILogger _logger;
		private readonly Action<string> _textValue;

		[Reactive] public InputPresenterType PresenterType { get; set; }

		[Reactive] public string SpecialSym1 { get; set; }
		[Reactive] public string SpecialSym2 { get; set; }

		[Reactive] public bool ShowExtendLine { get; set; }
		[Reactive] public string Description { get; set; } = string.Empty;
		[Reactive] public string TextValue { get; set; } = string.Empty;
		[Reactive] public int MaxLength { get; set; } = int.MaxValue;

		/// <summary>
		/// Null unless HostScreen is an AppRouterScreen; Apply and Close use it without a check.
		/// </summary>
		public Dispatcher? Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;
		public string UrlPathSegment => "DiagnosticsViewModel";
		public IScreen HostScreen { get; }

		public NumpadViewModel(ILogger logger, IScreen screen, string description, string? initString, int maxLength, 
			InputPresenterType presenterType, Action<string> textValue, string? specSymLeft, string? specSymRight)
		{
			HostScreen = screen;
			_logger = logger;
			Description = description;
			MaxLength = maxLength;
			PresenterType = presenterType;
			InsertCharCommand = ReactiveCommand.Create<string>(AppendChar);
			OkCommand = ReactiveCommand.CreateFromObservable(Apply);
			CancelCommand = ReactiveCommand.CreateFromObservable(Close);

			// PresenterType is already set, so the subscription's first emission and the TextValue
			// assignment below run the Double rules; the SpecialSym1 value they set is then
			// overwritten by the caller's symbols.
			_disposables = new CompositeDisposable
			{
				OkCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
				CancelCommand.ThrownExceptions.Subscribe(ex => _logger.Error(ex, ex.Message)),
				this.WhenAnyValue(vm => vm.TextValue).Subscribe(OnTextValueChanged)
			};

			ShowExtendLine = true;
			SpecialSym1 = string.Empty;
			SpecialSym2 = string.Empty;
			TextValue = initString ?? string.Empty;
			_textValue = textValue;
			// Only these three kinds take the caller's symbols, and the extra line is hidden when
			// both symbols are empty; PhoneNumber replaces the caller's maxLength with 15, which
			// AppendChar later narrows.
			if (PresenterType == InputPresenterType.Integer || PresenterType == InputPresenterType.Double || PresenterType == InputPresenterType.Password)
			{
				SpecialSym1 = specSymLeft ?? string.Empty;
				SpecialSym2 = specSymRight ?? string.Empty;
				if (string.IsNullOrEmpty(SpecialSym1) && string.IsNullOrEmpty(SpecialSym2))
				{
					ShowExtendLine = false;
				}
			}
			if(PresenterType == InputPresenterType.PinCode)
			{
				SpecialSym1 = string.Empty;
				SpecialSym2 = string.Empty;
				ShowExtendLine = false;
			}
			if (PresenterType == InputPresenterType.PhoneNumber)
			{
				MaxLength = 15;
				ShowExtendLine = false;
			}
		}

		/// <summary>
		/// In Double mode dots become commas, and a lone "0" or "," becomes "0,"; the comma key is
		/// hidden once a comma is present, so only one separator can be typed. Setting TextValue
		/// here re-enters the handler, which then finds nothing to change, e.g. "5." becomes "5,"
		/// with SpecialSym1 empty.
		/// </summary>
		private void OnTextValueChanged(string obj)
		{
			if (PresenterType == InputPresenterType.Double)
			{
				if(TextValue.Contains("."))
				{
					TextValue = TextValue.Replace(".", ",");
				}
				if (TextValue == "0")
				{
					TextValue = "0,";
				}
				else if(TextValue == ",")
				{
					TextValue = "0,";
				}
				if(TextValue.Contains(","))
				{
					SpecialSym1 = string.Empty;
					return;
				}
				SpecialSym1 = ",";
			}
		}

		/// <summary>
		/// Observable.Start runs off the UI thread, but the work is marshalled onto the view's
		/// dispatcher. The subscription is still live when Double text is rewritten, so the
		/// callback gets the comma form again: "3,50" is parsed to 3.5 and, if formatted as "3.5",
		/// turns back into "3,5", while a failed parse gives "0,". The finally block disposes the
		/// subscriptions even if the callback or Close throws.
		/// </summary>
		public IObservable<Unit> Apply()
		{
			return Observable.Start(() =>
			{
				Dispatcher!.Invoke(() =>
				{
					try
					{
						if (PresenterType == InputPresenterType.Double)
						{
							if (double.TryParse(TextValue, NumberStyles.Float, new NumberFormatInfo { NumberDecimalSeparator = "," }, out var doubleValue))
							{
								TextValue = doubleValue.ToString();
							}
							else
							{
								_logger.Debug("[Numpad] {TextValue} не является double", TextValue);
								TextValue = "0";
							}
						}
						_textValue(TextValue);
						(HostScreen as AppRouterScreen)!.View.Close();
					}
					finally
					{
						_disposables.Dispose();
					}
				});
			});
		}
		
		public IObservable<Unit> Close()
		{
			return Observable.Start(() =>
			{
				Dispatcher!.Invoke(() =>
				{
					try
					{
						(HostScreen as AppRouterScreen)!.View.Close();
					}
					finally
					{
						_disposables.Dispose();
					}
				});
			});
		}

		public void AppendChar(string ch)
		{
			// Buttons send "Backspace" and "Clear" as words through InsertCharCommand; Clear
			// resets Integer to "0" and any other kind to empty.
			if (ch == "Backspace")
			{
				RemoveChar();
				return;
			}
			if(ch == "Clear")
			{
				if (PresenterType == InputPresenterType.Integer)
				{
					TextValue = 0.ToString();
					return;
				}
				TextValue = string.Empty;
				return;
			}
			// Date input skips the MaxLength check; after one or four characters the "." key is
			// offered to close a short day or month.
			if (PresenterType == InputPresenterType.Date)
			{
				AppendDateChar(ch);
				if(TextValue.Length == 1 || TextValue.Length == 4)
				{
					SpecialSym2 = ".";
				}
				return;
			}
			if (PresenterType == InputPresenterType.PhoneNumber)
			{
				// After more than three digits, the limit comes from the first entry in the
				// reversed CountryPhoneLengths whose key is a prefix of the number.
				if (TextValue.Length > 3)
				{
					var phoneLengthsReversed = PhoneHelper.CountryPhoneLengths.Reverse();
					foreach (var phoneLength in phoneLengthsReversed)
					{
						if (TextValue.StartsWith(phoneLength.Key))
						{
							MaxLength = phoneLength.Value;
							break;
						}
					}
				}
			}
			if (TextValue.Length == MaxLength)
			{
				return;
			}
			TextValue += ch;
		}
		/// <summary>
		/// Trailing spaces are trimmed first. For dates trailing dots go too, so "12." becomes "1"
		/// and the "." key returns; in Double mode "0," is cleared whole, because a leftover "0"
		/// would be turned back into "0," by OnTextValueChanged.
		/// </summary>
		public void RemoveChar()
		{
			if (TextValue.Length > 0)
			{
				TextValue = TextValue.TrimEnd();
				if (PresenterType == InputPresenterType.Date)
				{
					TextValue = TextValue.TrimEnd('.');
					SpecialSym2 = string.Empty;
					TextValue = TextValue.Remove(TextValue.Length - 1);
					if (TextValue.Length == 1 || TextValue.Length == 4)
					{
						SpecialSym2 = ".";
					}
					return;
				}
				if (PresenterType == InputPresenterType.Double && TextValue == "0,")
				{
					TextValue = string.Empty;
					return;
				}
				TextValue = TextValue.Remove(TextValue.Length - 1);
			}
		}

		/// <summary>
		/// Builds DD.MM.YYYY and adds the dots itself, clamping as it goes: a first day digit above
		/// 3 is padded, e.g. "5" gives "05."; after "3" any second digit above 1 gives "31."; a
		/// month starting above 1 is padded; a month starting with 1 caps at "12."; a day or month
		/// of "00" becomes "01". Other lengths, including a full 10-character date, add nothing.
		/// </summary>
		private void AppendDateChar(string ch)
		{
			/* Возможные варианты:
			DD.MM.YYYY
			 * D      0
			 * DD     1
			 * DD.    2
			 * DD.M   3
			 * DD.MM  4    
			 * DD.MM. 5
			 * DD.MM.Y 6
			 * DD.MM.YY 7
			 * DD.MM.YYY 8
			 * DD.MM.YYYY 9
			 */
			if (TextValue.Length == 0)
			{
				if (ch[0] > '3')
				{
					TextValue += "0" + ch + ".";
					return;
				}
				TextValue += ch;
				return;
			}
			if(TextValue.Length == 1)
			{
				if(ch == ".")
				{
					TextValue = "0" + TextValue[0] + ".";
				}
				else if(TextValue[0] == '3')
				{
					if (ch[0] > '1')
					{
						TextValue = "31.";
					}
					else
					{
						TextValue += ch + ".";
					}
				}
				else
				{
					TextValue += ch + ".";
				}
				SpecialSym2 = string.Empty;
				if (TextValue == "00.")
				{
					TextValue = "01.";
					return;
				}
				return;
			}
			if(TextValue.Length == 3)
			{
				if (ch[0] > '1')
				{
					TextValue += "0" + ch + ".";
					return;
				}
				TextValue += ch;
				return;
			}
			if (TextValue.Length == 4)
			{
				if (ch == ".")
				{
					TextValue = TextValue.Insert(TextValue.Length - 1, "0") + ".";
				}
				else if(TextValue[3] != '0' && ch[0] > '2')
				{
					TextValue += "2.";
				}
				else
				{
					TextValue += ch + ".";
				}
				SpecialSym2 = string.Empty;
				if (TextValue[3] == '0' && TextValue[4] == '0')
				{
					TextValue = TextValue.Replace(".00.", ".01.");
				}
				return;
			}
			if(TextValue.Length >= 6 && TextValue.Length <= 9)
			{
				TextValue += ch;
				// A year of 0000 is raised to 0001.
				if (TextValue.EndsWith(".0000"))
				{
					TextValue = TextValue.Replace(".0000", ".0001");
				}
				return;
			}
		}
	}
}

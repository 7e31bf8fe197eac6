/*
 * Backs a touch text field that holds text, caption, watermark and a character counter. Editing
 * opens an on-screen numpad or keyboard from the dialog service. Any change of IsCountable,
 * MaxSize or Text recomputes CountText. Clearing is allowed only when IsCleanable is set and the
 * text is non-empty. Both commands run their work on a task-pool thread and write properties back
 * through the owning view's Dispatcher, so the view passed in must have a running dispatcher.
 */
using Autofac;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Automation.Text;
using System.Windows.Media;

namespace Plugin.Sdk.Wpf.Controls
{
    public class TouchInputWithDescriptionViewModel : ReactiveObject
    {
        private readonly TouchInputWithDescription _view;
        private readonly IDialogService _dialogService;

        public TouchInputWithDescriptionViewModel(TouchInputWithDescription view)
        {
            _view = view;
            // Resolved once at construction. The null-conditional leaves it null when
            // PluginContext.Container is not set.
            _dialogService = PluginContext.Container?.Resolve<IDialogService>();
            // Emits CanClearText for each change of IsCleanable or Text. The same observable is
            // the can-execute source of ClearTextCommand.
            CanClearPromocodeObservable = this.WhenAnyValue(x => x.IsCleanable, x => x.Text, CanClearText);
            ClearTextCommand = ReactiveCommand.CreateFromObservable(ClearText, CanClearPromocodeObservable);
            EditCommand = ReactiveCommand.CreateFromObservable(Edit);

            var subscriptions = new CompositeDisposable();

            // WhenAnyValue emits the current values at once and again on any change, so CountText
            // is set before first display.
            var valuesSubscription = this.WhenAnyValue(vm => vm.IsCountable, vm => vm.MaxSize, vm => vm.Text)
                .Subscribe(OnTextChange);

            // Errors from ClearText are observed here and ignored. They do not reach ReactiveUI's
            // default exception handler.
            var clearSubscription = ClearTextCommand.ThrownExceptions
                .Subscribe(ex =>
                {
                });

            subscriptions.Add(valuesSubscription);
            subscriptions.Add(clearSubscription);
        }

        #region Свойства

        [Reactive] public string Text { get; set; }
        [Reactive] public string Watermark { get; set; }
        [Reactive] public string Description { get; set; }
        [Reactive] public string CountText { get; set; }
        [Reactive] public bool IsCleanable { get; set; }
        [Reactive] public bool IsCountable { get; set; }
        [Reactive] public int MaxSize { get; set; }
        [Reactive] public HorizontalTextAlignment TextAlignment { get; set; }
        [Reactive] public InputPresenterType PresenterType { get; set; }
        [Reactive] public Brush Background { get; set; }

        #endregion

        #region Команды

        public ReactiveCommand<Unit, Unit> ClearTextCommand { get; }
        public ReactiveCommand<Unit, Unit> EditCommand { get; }

        #endregion

        #region Observable

        public IObservable<bool> CanClearPromocodeObservable { get; }

        #endregion

        #region Методы

        /// <summary>
        /// A worker task blocks on Dispatcher.Invoke to set Text on the UI thread. The command's
        /// completion is scheduled on the main thread scheduler.
        /// </summary>
        public IObservable<Unit> ClearText() =>
            Observable.StartAsync(async () =>
            {
                await Task.Factory.StartNew(() =>
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        Text = string.Empty;
                    });
                });
            }, RxApp.MainThreadScheduler);

        public IObservable<Unit> Edit() =>
            Observable.StartAsync(async () =>
            {
                await Task.Factory.StartNew(() =>
                {
                    // A MaxSize of zero or less means no limit. For example, 0 gives int.MaxValue,
                    // while 11 gives 11.
                    var maxLength = MaxSize > 0 ? MaxSize : int.MaxValue;
                    string result;

                    // Phone, date, PIN, integer and double presenters get the numpad. Every other
                    // presenter type gets the full keyboard.
                    switch (PresenterType)
                    {
                        case InputPresenterType.PhoneNumber:
                        case InputPresenterType.Date:
                        case InputPresenterType.PinCode:
                        case InputPresenterType.Integer:
                        case InputPresenterType.Double:
                        {
                            // This is a synchronous call that returns the edited string. It runs
                            // on the worker thread, not the UI thread.
                            result = _dialogService.ShowNumpad(Description, Text, maxLength, PresenterType, null, null);
                            break;
                        }
                        default:
                        {
                            result = _dialogService.ShowKeyboard(Description, Text, maxLength, PresenterType);
                            break;
                        }
                    }

                    _view.Dispatcher.Invoke(() =>
                    {
                        // The dialog's return value, whatever it is, replaces Text.
                        Text = result;
                    });
                });
            }, RxApp.MainThreadScheduler);

        /// <summary>
        /// Examples: (true, "A1") gives true, (true, "") gives false, and (false, "A1") gives
        /// false.
        /// </summary>
        public bool CanClearText(bool isCleanable, string text)
        {
            if (!isCleanable)
            {
                return false;
            }

            if (string.IsNullOrEmpty(text))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// arg is (IsCountable, MaxSize, Text), in the order passed to WhenAnyValue.
        /// </summary>
        private void OnTextChange((bool, int, string) arg)
        {
            if (arg.Item1)
            {
                // Null text counts as zero characters.
                var count = arg.Item3?.Length ?? 0;

                if (count <= 0)
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        CountText = string.Empty;
                    });
                }
                else if (arg.Item2 > 0)
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        CountText = $"{count}/{arg.Item2}";
                    });
                }
                else
                {
                    _view.Dispatcher.Invoke(() =>
                    {
                        CountText = $"{count}";
                    });
                }
            }
            else
            {
                // With counting off, the counter is always empty.
                _view.Dispatcher.Invoke(() =>
                {
                    CountText = string.Empty;
                });
            }
        }

        #endregion
    }
}

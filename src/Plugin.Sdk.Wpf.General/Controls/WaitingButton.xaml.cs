/*
 * Button control that runs a supplied command on click, then counts down SecondsToWait seconds
 * while staying disabled. Static change callbacks copy the Text, SecondsToWait, TimerPresenter and
 * Command dependency properties into a WaitingButtonViewModel. ReactiveUI bindings made on
 * activation carry view-model state back to the named template parts. These parts include the
 * countdown shown as text or as a circle, the button content and its enabled state. Clicking goes
 * through the view model's ClickCommand rather than Command directly.
 */
using Plugin.Sdk.Wpf.Enums;
using ReactiveUI;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// Логика взаимодействия для WaitingButton.xaml
    /// </summary>
    public partial class WaitingButton : UserControl, IViewFor<WaitingButtonViewModel>
    {
        #region Dependency property

        /// <summary>
        /// Stored as a dependency property, so the IViewFor.ViewModel implementation below reads
        /// and writes the same value.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty =
            DependencyProperty.Register(
                nameof(ViewModel),
                typeof(WaitingButtonViewModel),
                typeof(WaitingButton));

        /// <summary>
        /// Each property callback copies the new value into the view model. If ViewModel is null at
        /// that moment the callback does nothing, and the value is not forwarded later.
        /// </summary>
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(WaitingButton),
                new PropertyMetadata(OnTextChanged));

        public static readonly DependencyProperty TimerPresenterProperty =
            DependencyProperty.Register(
                nameof(TimerPresenter),
                typeof(TimerPresenterType),
                typeof(WaitingButton),
                new PropertyMetadata(OnTimerPresenterTypeChanged));

        public static readonly DependencyProperty SecondsToWaitProperty =
            DependencyProperty.Register(
                nameof(SecondsToWait),
                typeof(int),
                typeof(WaitingButton),
                new PropertyMetadata(OnSecondsToWaitChanged));

        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(
                nameof(Command),
                typeof(ReactiveCommand<Unit, Unit>),
                typeof(WaitingButton),
                new PropertyMetadata(OnCommandChanged));

        #endregion

        public WaitingButton()
        {
            InitializeComponent();
            // The view model starts with its own no-op Command until the Command property supplies
            // one.
            ViewModel = new WaitingButtonViewModel(this);

            // These bindings exist only while the control is activated and are disposed on
            // deactivation.
            this.WhenActivated(disposable =>
            {
                // The Text presenter shows TimerContent and Circle shows CircleContent. Any other
                // value collapses both.
                this.OneWayBind(ViewModel,
                        x => x.TimerPresenter,
                        x => x.TimerContent.Visibility,
                        x => x == TimerPresenterType.Text ? Visibility.Visible : Visibility.Collapsed)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        x => x.TimerPresenter,
                        x => x.CircleContent.Visibility,
                        x => x == TimerPresenterType.Circle ? Visibility.Visible : Visibility.Collapsed)
                    .DisposeWith(disposable);

                // Content feeds both the button and the timer text, so the countdown string
                // appears in each.
                this.OneWayBind(ViewModel,
                        x => x.Content,
                        x => x.TimerButton.Content)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel,
                        x => x.Content,
                        x => x.TimerContent.Text)
                    .DisposeWith(disposable);

                this.BindCommand(ViewModel,
                        x => x.ClickCommand,
                        x => x.TimerButton,
                        nameof(TimerButton.Click))
                    .DisposeWith(disposable);

                // WhenAnyObservable switches to whichever IsEnabled observable the view model
                // currently holds. Replacing it, as Click and OnCommandChanged do, rebinds the
                // button's enabled state.
                this.WhenAnyObservable(vm => vm.ViewModel.IsEnabled)
                    .BindTo(this, v => v.TimerButton.IsEnabled)
                    .DisposeWith(disposable);
            });

            var resourceService = Splat.Locator.Current?.GetService<Services.ResourceService>();
            resourceService?.SetTheme(Resources);
        }

        #region Свойства

        public WaitingButtonViewModel ViewModel
        {
            get => (WaitingButtonViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            set => ViewModel = (WaitingButtonViewModel)value;
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public int SecondsToWait
        {
            get => (int)GetValue(SecondsToWaitProperty);
            set => SetValue(SecondsToWaitProperty, value);
        }

        public TimerPresenterType TimerPresenter
        {
            get => (TimerPresenterType)GetValue(TimerPresenterProperty);
            set => SetValue(TimerPresenterProperty, value);
        }

        public ReactiveCommand<Unit, Unit> Command
        {
            get => (ReactiveCommand<Unit, Unit>)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        #endregion

        #region Методы

        private static void OnTextChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (((WaitingButton)sender)?.ViewModel == null)
            {
                return;
            }

            ((WaitingButton)sender).ViewModel.Text = (string) e.NewValue;
        }

        private static void OnSecondsToWaitChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (((WaitingButton)sender)?.ViewModel == null)
            {
                return;
            }

            ((WaitingButton)sender).ViewModel.SecondsToWait = (int) e.NewValue;
        }

        private static void OnTimerPresenterTypeChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (((WaitingButton)sender)?.ViewModel == null)
            {
                return;
            }

            ((WaitingButton)sender).ViewModel.TimerPresenter = (TimerPresenterType) e.NewValue;
        }

        /// <summary>
        /// Sets Command, builds a new ClickCommand on Click, and points IsEnabled at the new
        /// command's CanExecute. The button then follows the supplied command's availability.
        /// </summary>
        private static void OnCommandChanged(DependencyObject sender,
            DependencyPropertyChangedEventArgs e)
        {
            var viewModel = ((WaitingButton)sender).ViewModel;

            if (viewModel == null)
            {
                return;
            }

            viewModel.Command = (ReactiveCommand<Unit, Unit>) e.NewValue;
            viewModel.ClickCommand = ReactiveCommand.CreateFromObservable(viewModel.Click);
            viewModel.IsEnabled = viewModel.Command?.CanExecute;
        }

        #endregion
    }
}

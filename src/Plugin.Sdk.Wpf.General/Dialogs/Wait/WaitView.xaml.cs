/*
 * WPF view for the wait dialog. Once activated, it pushes the view model's texts, elapsed timer
 * and status message into named controls and wires the cancel button to the cancel command. Every
 * binding is disposed when the view deactivates. The status message picks which of two panels
 * shows: empty shows the wait panel, any text shows the status panel. Theme resources are applied
 * in the constructor, after the activation handler is registered.
 */
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Dialogs.Wait
{
    /// <summary>
    ///     Логика взаимодействия для WaitView.xaml
    /// </summary>
    public partial class WaitView : IViewFor<WaitViewModel>
    {
        /// <summary>
        /// Backing store that makes ViewModel a dependency property; it is registered without
        /// metadata, so the value starts as null.
        /// </summary>
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(WaitViewModel), typeof(WaitView));

        public WaitView()
        {
            InitializeComponent();

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.Title,
                        x => x.TitleTextBlock.Text)
                    .DisposeWith(disposable);


                this.OneWayBind(ViewModel, x => x.Description,
                        x => x.DescriptionTextBlock.Text)
                    .DisposeWith(disposable);


                this.OneWayBind(ViewModel, x => x.CancelButtonText,
                        x => x.CancelButton.Content)
                    .DisposeWith(disposable);


                // Shows only the minutes and seconds parts, so 75 seconds reads 01:15 and 3661
                // seconds reads 01:01, because hours are dropped.
                this.OneWayBind(ViewModel, x => x.Timer,
                        x => x.TimerTextBlock.Text,
                        x => x.ToString("mm':'ss"))
                    .DisposeWith(disposable);


                // This binding and the next are opposites: a null or empty message collapses
                // StatusPanel and shows WaitPanel, and any text does the reverse.
                this.OneWayBind(ViewModel, x => x.StatusMessage,
                        x => x.StatusPanel.Visibility,
                        x => string.IsNullOrEmpty(x) ? Visibility.Collapsed : Visibility.Visible)
                    .DisposeWith(disposable);


                this.OneWayBind(ViewModel, x => x.StatusMessage,
                        x => x.WaitPanel.Visibility,
                        x => string.IsNullOrEmpty(x) ? Visibility.Visible : Visibility.Collapsed)
                    .DisposeWith(disposable);


                this.OneWayBind(ViewModel, x => x.StatusMessage,
                        x => x.StatusTextBlock.Text)
                    .DisposeWith(disposable);


                this.BindCommand(ViewModel, x => x.CancelCommand, x => x.CancelButton)
                    .DisposeWith(disposable);
            });

            // If the locator is null or has no ResourceService, the theme step is skipped and the
            // XAML resources stay as they are.
            var service = Locator.Current?.GetService<ResourceService>();
            service?.SetTheme(this.Resources);
        }

        public WaitViewModel ViewModel
        {
            get => (WaitViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // Assigning an object that is not a WaitViewModel throws InvalidCastException.
            set => ViewModel = (WaitViewModel)value;
        }
    }
}

/*
 * Code-behind for the diagnostics dialog. On activation it binds the view model's texts, item list
 * and continue command to named controls, and it switches between a loading panel and a content
 * panel depending on whether any items exist. When the control loads it starts DiagnosticCommand,
 * whose results arrive through DiagnosticsItems and swap those panels. The constructor also
 * applies the current theme to the control's resources.
 */
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using ReactiveUI;
using Plugin.Sdk.Wpf.Controls;

namespace Plugin.Sdk.Wpf.Dialogs.Diagnostics
{
    public partial class DiagnosticsView : IViewFor<DiagnosticsViewModel>
    {
        public static readonly DependencyProperty
            ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(DiagnosticsViewModel), typeof(DiagnosticsView));

        public DiagnosticsView()
        {
            InitializeComponent();

            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.Title, x => x.TitleTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Description, x => x.DescriptionTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.ContinueButtonText, x => x.ContinueButton.Content).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.DiagnosticsItems, x => x.DiagnosticsItemsControl.ItemsSource).DisposeWith(disposable);

                // The two visibility bindings use opposite conditions, so exactly one of
                // LoadingBorder and ContentPanel shows at a time. Null or empty items, as before
                // the first run completes, show the loader.
                this.OneWayBind(ViewModel, x => x.DiagnosticsItems,
                    x => x.LoadingBorder.Visibility,
                    x => (x == null || !x.Any()) ? Visibility.Visible : Visibility.Collapsed).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.DiagnosticsItems,
                    x => x.ContentPanel.Visibility,
                    x => (x != null && x.Any()) ? Visibility.Visible : Visibility.Collapsed).DisposeWith(disposable);

                this.BindCommand(ViewModel, viewModel => viewModel.ContinueCommand, view => view.ContinueButton).DisposeWith(disposable);
            });

            // The theme is applied only when a ResourceService is registered in the Splat locator;
            // otherwise this step is skipped without error.
            Splat.Locator.Current?.GetService<Services.ResourceService>()?.SetTheme(Resources);
        }

        public DiagnosticsViewModel ViewModel
        {
            get => (DiagnosticsViewModel) GetValue(ViewModelProperty);

            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;

            // Assigning anything other than a DiagnosticsViewModel throws InvalidCastException.
            set => ViewModel = (DiagnosticsViewModel) value;
        }

        /// <summary>
        /// ViewModel must be set before Loaded fires, or this line throws. RunAsync subscribes to
        /// the command, which starts the run, and its returned awaitable is discarded; results
        /// reach the view only through DiagnosticsItems.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e) =>
            ViewModel.DiagnosticCommand.Execute().RunAsync(CancellationToken.None);
    }
}

/*
 * Binds a yes/no dialog's view model to its title, description and two buttons while the view is
 * active, and applies the theme from the ResourceService in Splat's locator. The ViewModel lives
 * in a dependency property, so WPF bindings and ReactiveUI's IViewFor read the same value.
 */
using System.Reactive.Disposables;
using System.Windows;
using Plugin.Sdk.Wpf.Services;
using ReactiveUI;
using Splat;

namespace Plugin.Sdk.Wpf.Dialogs.YesNo
{
    /// <summary>
    ///     Логика взаимодействия для YesNoView.xaml
    /// </summary>
    public partial class YesNoView : IViewFor<YesNoViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(
            nameof(ViewModel), typeof(YesNoViewModel), typeof(YesNoView));

        public YesNoView()
        {
            InitializeComponent();

            // The bindings are disposed with the activation, so they last only while the view is
            // active, from Loaded until Unloaded or its window's Closed.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.Title, x => x.TitleTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.Description, x => x.DescriptionTextBlock.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.YesButtonText, x => x.YesButton.Content).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.NoButtonText, x => x.NoButton.Content).DisposeWith(disposable);
                this.BindCommand(ViewModel, x => x.PressYesCommand, x => x.YesButton).DisposeWith(disposable);
                this.BindCommand(ViewModel, x => x.PressNoCommand, x => x.NoButton).DisposeWith(disposable);
            });

            // If the locator is null or yields no ResourceService, the theme is left as it is.
            var service = Locator.Current?.GetService<ResourceService>();
            service?.SetTheme(Resources);
        }

        public YesNoViewModel ViewModel
        {
            get => (YesNoViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // A non-null value of another type throws InvalidCastException, while null passes
            // through.
            set => ViewModel = (YesNoViewModel)value;
        }
    }
}

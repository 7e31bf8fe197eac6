/*
 * Code-behind for a user control that creates its own view model, passing itself in, and uses it
 * as the data context. It then applies the theme from the ResourceService in Splat's locator to
 * its resources.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// Логика взаимодействия для TouchInputWithDescription.xaml
    /// </summary>
    public partial class TouchInputWithDescription : UserControl
    {
        public TouchInputWithDescription()
        {
            InitializeComponent();
            ViewModel = new TouchInputWithDescriptionViewModel(this);
            DataContext = ViewModel;

            var resourceService = Splat.Locator.Current.GetService<Services.ResourceService>();
            resourceService.SetTheme(Resources);
        }

        public TouchInputWithDescriptionViewModel ViewModel { get; }
    }
}

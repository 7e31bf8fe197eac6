/*
 * Code-behind for a loading overlay control. Its LoadingText dependency property defaults to a
 * built-in loading caption. Its resources are themed from the ResourceService in Splat's locator,
 * and theming is skipped when the locator or service is missing.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>
    /// Логика взаимодействия для WaitBorder.xaml
    /// </summary>
    public partial class WaitBorder : UserControl
    {
        public static readonly DependencyProperty LoadingTextProperty = DependencyProperty.Register("LoadingText", typeof(string), typeof(WaitBorder),
            new PropertyMetadata("Загрузка..."));

        public string LoadingText
        {
            get { return (string) GetValue(LoadingTextProperty); }
            set { SetValue(LoadingTextProperty, value); }
        }

        public WaitBorder()
        {
            InitializeComponent();
            var resourceService = Splat.Locator.Current?.GetService<Services.ResourceService>();
            resourceService?.SetTheme(Resources);
        }
    }
}

using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Behaviors
{
    public class TextBlockCaseUpperBehavior : Behavior<TextBlock>
    {
        protected override void OnAttached()
        {
            var text = AssociatedObject.Text;

            if (text != null)
            {
                AssociatedObject.Text = text.ToUpper();
            }

            base.OnAttached();
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            var text = e.NewValue as string;

            if (text != null && !string.IsNullOrEmpty(text))
            {
                AssociatedObject.Text = text.ToUpper();
            }

            base.OnPropertyChanged(e);
        }
    }
}

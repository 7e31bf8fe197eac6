/*
 * Keeps an attached TextBlock's text in upper case. On attach it upper-cases the current text and
 * subscribes to Text changes through a property descriptor. Each later non-empty value is
 * upper-cased in the same way. The subscription is removed on detach.
 */
using Microsoft.Xaml.Behaviors;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Behaviors
{
    public class TextBlockCaseUpperBehavior : Behavior<TextBlock>
    {
        private static readonly DependencyPropertyDescriptor TextDescriptor =
            DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));

        protected override void OnAttached()
        {
            var text = AssociatedObject.Text;

            if (text != null)
            {
                AssociatedObject.SetCurrentValue(TextBlock.TextProperty, text.ToUpper());
            }

            TextDescriptor.AddValueChanged(AssociatedObject, OnTextChanged);

            base.OnAttached();
        }

        protected override void OnDetaching()
        {
            TextDescriptor.RemoveValueChanged(AssociatedObject, OnTextChanged);

            base.OnDetaching();
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            var text = AssociatedObject.Text;

            if (text != null && !string.IsNullOrEmpty(text))
            {
                // SetCurrentValue replaces the current value but leaves any binding on Text in
                // place. ToUpper uses the current culture.
                AssociatedObject.SetCurrentValue(TextBlock.TextProperty, text.ToUpper());
            }
        }
    }
}

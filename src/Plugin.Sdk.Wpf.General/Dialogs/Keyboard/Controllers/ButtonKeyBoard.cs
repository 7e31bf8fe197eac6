/*
 * A Button subclass that exposes a key's main text, alternate text and an enabled-key flag as
 * dependency properties, so templates and bindings can drive them. The CLR wrappers only forward
 * to GetValue and SetValue, which WPF bindings call directly.
 */
using System.Windows;
using System.Windows.Controls;

namespace Plugin.Sdk.Wpf.Dialogs.Keyboard.Controllers
{
	class ButtonKeyBoard : Button
	{
		public static readonly DependencyProperty IsEnabledKeyProperty = DependencyProperty.Register(
			nameof(IsEnabledKey), typeof(bool), typeof(ButtonKeyBoard), new PropertyMetadata(false));

		/// <summary>
		/// Registered as two-way by default, so a binding on AlterString pushes changes back to its
		/// source without setting Mode=TwoWay.
		/// </summary>
		public static readonly DependencyProperty AlterStringProperty = DependencyProperty.Register(
				nameof(AlterString),
				typeof(string),
				typeof(ButtonKeyBoard), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
			);

		public static readonly DependencyProperty MainStringProperty = DependencyProperty.Register(nameof(MainString), typeof(string), typeof(ButtonKeyBoard), new PropertyMetadata(string.Empty));

		public string AlterString
		{
			get { return (string)GetValue(AlterStringProperty); }
			set
			{ SetValue(AlterStringProperty, value); }
		}

		public string MainString
		{
			get { return (string)GetValue(MainStringProperty); }
			set { SetValue(MainStringProperty, value); }
		}

		public bool IsEnabledKey
		{
			get { return (bool)GetValue(IsEnabledKeyProperty); }
			set { SetValue(IsEnabledKeyProperty, value); }
		}
	}
}

/*
 * Adds a SizeClass dependency property to the WPF radio button, Small or Normal with Normal as
 * default, and gives the control its own default style key.
 */
using System.Windows;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.RadioButton
{
	public class RadioButton : System.Windows.Controls.RadioButton
	{
		public enum ElementSize
		{
			Small,
			Normal
		}

		[HideFromDocumentation]
		public static readonly DependencyProperty SizeClassProperty = DependencyProperty.Register("SizeClass", typeof(ElementSize), typeof(RadioButton), new PropertyMetadata(ElementSize.Normal));

		public ElementSize SizeClass
		{
			get => (ElementSize)GetValue(SizeClassProperty);
			set => SetValue(SizeClassProperty, value);
		}

		static RadioButton()
		{
			// With this override, WPF looks up the default style by this type instead of taking
			// the base RadioButton style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(RadioButton), new FrameworkPropertyMetadata(typeof(RadioButton)));
		}

		public RadioButton()
		{
		}
	}
}

/*
 * Code-behind for a WPF user control that exposes four dependency properties, for button size, the
 * description's minimum height and tooltip visibility. Each property is registered with a default,
 * so it has a value even when nothing sets it. Values can come from markup, styles or bindings,
 * and are stored by the dependency property system rather than in fields.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    public partial class ButtonsAndDescription : UserControl
    {
        /// <summary>
        /// This wrapper only forwards to GetValue and SetValue. XAML and bindings can set the value
        /// through the property system directly, so logic added here may be skipped.
        /// </summary>
        public double ButtonHeight
        {
            get => (double)GetValue(ButtonHeightProperty);
            set => SetValue(ButtonHeightProperty, value);
        }
        public double ButtonWidth
        {
            get => (double)GetValue(ButtonWidthProperty);
            set => SetValue(ButtonWidthProperty, value);
        }
        public double DescriptionMinimumHeight
        {
            get => (double)GetValue(DescriptionMinimumHeightProperty);
            set => SetValue(DescriptionMinimumHeightProperty, value);
        }
        public Visibility ToolTipVisible
        {
            get => (Visibility)GetValue(ToolTipVisibleProperty);
            set => SetValue(ToolTipVisibleProperty, value);
        }
        /// <summary>
        /// The 24.0 default applies when no local, style or bound value exists. It must be a double
        /// literal, because a default whose type does not match the registered type fails at
        /// registration.
        /// </summary>
        public static readonly DependencyProperty ButtonHeightProperty =
            DependencyProperty.Register("ButtonHeight", typeof(double), typeof(ButtonsAndDescription), new UIPropertyMetadata(24.0));
        public static readonly DependencyProperty ButtonWidthProperty =
            DependencyProperty.Register("ButtonWidth", typeof(double), typeof(ButtonsAndDescription), new UIPropertyMetadata(140.0));
        public static readonly DependencyProperty DescriptionMinimumHeightProperty =
            DependencyProperty.Register("DescriptionMinimumHeight", typeof(double), typeof(ButtonsAndDescription), new UIPropertyMetadata(30.0));
        /// <summary>
        /// With Collapsed as the default, tooltips stay hidden unless the user of the control sets
        /// Visible.
        /// </summary>
        public static readonly DependencyProperty ToolTipVisibleProperty =
            DependencyProperty.Register("ToolTipVisible", typeof(Visibility), typeof(ButtonsAndDescription), new UIPropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// InitializeComponent loads the control's XAML part and has to run before any named
        /// element is used.
        /// </summary>
        public ButtonsAndDescription() { InitializeComponent(); }
    }
}

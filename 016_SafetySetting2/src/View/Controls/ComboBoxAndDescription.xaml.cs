/*
 * Code-behind for a WPF user control that adds one dependency property, the description's minimum
 * height, which defaults to 30.0.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    public partial class ComboBoxAndDescription : UserControl
    {
        public double DescriptionMinimumHeight
        {
            get => (double)GetValue(DescriptionMinimumHeightProperty);
            set => SetValue(DescriptionMinimumHeightProperty, value);
        }
        /// <summary>
        /// This registration is separate from the same-named property on ButtonsAndDescription, so
        /// each control type keeps its own default.
        /// </summary>
        public static readonly DependencyProperty DescriptionMinimumHeightProperty =
            DependencyProperty.Register("DescriptionMinimumHeight", typeof(double), typeof(ComboBoxAndDescription), new UIPropertyMetadata(30.0));
        public ComboBoxAndDescription() { InitializeComponent(); }
    }
}

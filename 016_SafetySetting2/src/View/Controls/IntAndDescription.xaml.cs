/*
 * Code-behind for a WPF user control: the constructor loads its XAML, and a
 * DescriptionMinimumHeight dependency property holds a double that parents can set or bind,
 * defaulting to 30.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    /// <summary>
    /// Interaction logic for IntAndDescription.xaml
    /// </summary>
    public partial class IntAndDescription : UserControl
    {
        public static readonly DependencyProperty DescriptionMinimumHeightProperty = DependencyProperty.Register("DescriptionMinimumHeight", typeof(double), typeof(IntAndDescription), new UIPropertyMetadata(30.0));

        public IntAndDescription() => InitializeComponent();

        public double DescriptionMinimumHeight
        {
            // The cast cannot fail, since registration limits this property to double values.
            get => (double)this.GetValue(DescriptionMinimumHeightProperty);
            set => SetValue(DescriptionMinimumHeightProperty, value);
        }
    }
}

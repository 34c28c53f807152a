/*
 * WPF user control whose constructor loads its XAML and which adds a DescriptionMinimumHeight
 * dependency property that parents can set, style or bind; unset, it reads 30.
 */
using System.Windows;
using System.Windows.Controls;

namespace SafetySetting2.View.Controls
{
    /// <summary>
    /// Interaction logic for DoubleAndDescription.xaml
    /// </summary>
    public partial class DoubleAndDescription : UserControl
    {
        /// <summary>
        /// The default is written 30.0 because WPF rejects metadata defaults that are not of the
        /// registered double type.
        /// </summary>
        public static readonly DependencyProperty DescriptionMinimumHeightProperty = DependencyProperty.Register("DescriptionMinimumHeight", typeof(double), typeof(DoubleAndDescription), new UIPropertyMetadata(30.0));

        public DoubleAndDescription() => InitializeComponent();

        public double DescriptionMinimumHeight
        {
            get => (double)this.GetValue(DescriptionMinimumHeightProperty);
            set => SetValue(DescriptionMinimumHeightProperty, value);
        }
    }
}

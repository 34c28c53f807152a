using System.Windows;
using DRAVEVIO.CommonUX.Utils;

namespace DRAVEVIO.CommonUX.Controls.Slider
{
    /// <summary>
    /// Description for Slider.
    /// </summary>
    public class Slider : System.Windows.Controls.Slider
    {
        /// <summary>
        /// Gets/sets if minimum/maximum buttons should be displayed.
        /// </summary>
        public bool IsMinMax
        {
            get
            {
                // Reads the dependency property, so values from bindings, styles or templates
                // apply. If none is set, it returns false from the registered metadata.
                return (bool)GetValue(IsMinMaxProperty);
            }
            set
            {
                SetValue(IsMinMaxProperty, value);
            }
        }

        /// <summary>
        /// DependencyProperty object for IsMinMax.
        /// </summary>
        [HideFromDocumentation]
        public static readonly DependencyProperty IsMinMaxProperty =
            DependencyProperty.Register("IsMinMax", typeof(bool), typeof(Slider), new PropertyMetadata(false));
    }
}

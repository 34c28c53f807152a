namespace FirmwareManager.FirmwareLoader
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// Class compatibility control
    /// </summary>
    /// <seealso cref="System.Windows.Controls.UserControl" />
    /// <seealso cref="System.Windows.Markup.IComponentConnector" />
    public partial class CompatibilityInfoControl : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CompatibilityInfoControl" /> class.
        /// </summary>
        public CompatibilityInfoControl()
        {
            // Builds the title element declared in the XAML; it must run before any code reads
            // that element, which is null until then.
            this.InitializeComponent();
        }
    }
}

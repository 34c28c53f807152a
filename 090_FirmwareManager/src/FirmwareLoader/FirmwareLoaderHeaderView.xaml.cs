namespace FirmwareManager.FirmwareLoader
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for FirmwareLoaderHeaderView.xaml
    /// </summary>
    public partial class FirmwareLoaderHeaderView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareLoaderHeaderView" /> class.
        /// </summary>
        public FirmwareLoaderHeaderView()
        {
            // Loads the XAML-defined content; named elements are unavailable before this call.
            this.InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace EthernetScannerTool
{
    /// <summary>
    /// Defines class for CertificateSettings.
    /// </summary>
    public partial class CertificateSettings : UserControl
    {
        /// <summary>
        /// Constructor method.
        /// </summary>
        public CertificateSettings()
        {
            // Loads the XAML layout holding the certificate combo box.
            this.InitializeComponent();
        }
    }
}

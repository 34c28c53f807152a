using System.Windows;
using System.Windows.Controls;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Interaction logic for FsoFirmwareInfoControl.xaml
    /// </summary>
    public partial class FsoFirmwareInfoControl : UserControl
    {
        #region Public Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="FsoFirmwareInfoControl"/> class.
        /// </summary>
        public FsoFirmwareInfoControl()
        {
            // Loads the XAML so the title text block and the icon panel exist before the control
            // is used.
            InitializeComponent();
        }
        #endregion Public Constructor
    }
}

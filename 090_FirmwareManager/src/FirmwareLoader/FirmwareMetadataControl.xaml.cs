/*
 * Code-behind for the firmware metadata user control; its constructor only loads the layout
 * declared in XAML.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for FirmwareMetadataControl.xaml
    /// </summary>
    public partial class FirmwareMetadataControl : UserControl
    {
        public FirmwareMetadataControl()
        {
            InitializeComponent();
        }
    }
}

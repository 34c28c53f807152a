/*
 * Declares a WPF user control whose constructor only calls InitializeComponent, with no further
 * setup.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaktionslogik für FirmwareMetadataControl.xaml
    /// </summary>
    public partial class FirmwareMetadataControl : UserControl
    {
        public FirmwareMetadataControl()
        {
            // Builds the control's markup-declared content; without this call it stays empty.
            InitializeComponent();
        }
    }
}

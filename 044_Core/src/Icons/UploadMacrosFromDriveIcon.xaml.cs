using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for UploadMacrosFromDriveIcon.xaml
    /// </summary>
    public partial class UploadMacrosFromDriveIcon : UserControl
    {
        public UploadMacrosFromDriveIcon()
        {
            // Builds the canvas tree declared in the XAML; the named canvases exist only after
            // this call.
            InitializeComponent();
        }
    }
}

/*
 * Declares a WPF user control whose constructor just performs standard component initialization.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaktionslogik für UploadingProcessView.xaml
    /// </summary>
    public partial class UploadingProcessView : UserControl
    {
        public UploadingProcessView()
        {
            // Loads the declared content; nothing else happens during construction.
            InitializeComponent();
        }
    }
}

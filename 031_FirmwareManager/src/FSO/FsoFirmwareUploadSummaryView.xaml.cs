/*
 * WPF user control whose constructor only calls InitializeComponent to load the layout declared in
 * its paired XAML.
 */
using System.Windows.Controls;

namespace FirmwareManager.FSO
{
    /// <summary>
    ///     Interaction logic for FsoFirmwareUploadSummaryView.xaml
    /// </summary>
    public partial class FsoFirmwareUploadSummaryView : UserControl
    {
        public FsoFirmwareUploadSummaryView()
        {
            InitializeComponent();
        }
    }
}

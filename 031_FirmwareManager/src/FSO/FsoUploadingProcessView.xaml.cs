using System.Windows.Controls;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Interaction logic for FsoUploadingProcessView.xaml
    /// </summary>
    public partial class FsoUploadingProcessView : UserControl
    {
        /// <summary>
        /// Code-behind only loads the XAML; the view defines an empty grid.
        /// </summary>
        public FsoUploadingProcessView()
        {
            InitializeComponent();
        }
    }
}

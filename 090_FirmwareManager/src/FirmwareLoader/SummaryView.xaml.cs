using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for SummaryView.xaml
    /// </summary>
    public partial class SummaryView : UserControl
    {
        /// <summary>
        /// Only loads the XAML layout; no behaviour is defined in code.
        /// </summary>
        public SummaryView()
        {
            InitializeComponent();
        }
    }
}

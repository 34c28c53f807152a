/*
 * WPF user control; its constructor just calls InitializeComponent to build the XAML-declared
 * layout.
 */
using System.Windows.Controls;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Interaction logic for FsoUpdateInformationView.xaml
    /// </summary>
    public partial class FsoUpdateInformationView : UserControl
    {
        public FsoUpdateInformationView()
        {
            InitializeComponent();
        }
    }
}

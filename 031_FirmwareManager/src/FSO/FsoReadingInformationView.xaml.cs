/*
 * WPF user control whose constructor only calls InitializeComponent, loading the layout defined in
 * its XAML.
 */
using System.Windows.Controls;

namespace FirmwareManager.FSO
{
    /// <summary>
    /// Interaction logic for FsoReadingInformationView.xaml
    /// </summary>
    public partial class FsoReadingInformationView : UserControl
    {
        public FsoReadingInformationView()
        {
            InitializeComponent();            
        }
    }
}

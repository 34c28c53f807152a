/*
 * Defines a WPF user control built entirely through InitializeComponent in its constructor.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaktionslogik für SummaryView.xaml
    /// </summary>
    public partial class SummaryView : UserControl
    {
        public SummaryView()
        {
            // Builds the declared visual content when the view is constructed.
            InitializeComponent();
        }
    }
}

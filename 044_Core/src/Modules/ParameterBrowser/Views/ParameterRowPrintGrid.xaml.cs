using System.Windows.Controls;

namespace Core.Modules.ParameterBrowser.Views {
    /// <summary>
    /// Interaction logic for ParameterRowPrintGrid.xaml
    /// </summary>
    public partial class ParameterRowPrintGrid : UserControl {
        /// <summary>
        /// Each row's seven labels are public fields, so callers fill them directly; the name
        /// column takes the remaining width.
        /// </summary>
        public ParameterRowPrintGrid() {
            InitializeComponent();
        }
    }
}

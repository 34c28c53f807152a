/*
 * Code-behind that only loads the control's XAML-defined layout.
 */
using System.Windows.Controls;

namespace Compare.View
{
    public partial class CompareRowPrintGrid : UserControl
    {
        public CompareRowPrintGrid()
        {
            InitializeComponent();
        }
    }
}

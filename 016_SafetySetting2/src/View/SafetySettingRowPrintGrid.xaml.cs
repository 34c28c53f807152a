/*
 * Plain user control; its constructor just loads the layout defined in XAML.
 */
using System.Windows.Controls;

namespace SafetySetting2.View
{
    public partial class SafetySettingRowPrintGrid : UserControl
    {
        public SafetySettingRowPrintGrid()
        {
            InitializeComponent();
        }
    }
}

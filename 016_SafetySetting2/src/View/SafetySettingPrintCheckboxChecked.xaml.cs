/*
 * User control whose layout lives entirely in XAML; construction only loads that markup.
 */
using System.Windows.Controls;

namespace SafetySetting2.View
{
    public partial class SafetySettingPrintCheckboxChecked : UserControl
    {
        public SafetySettingPrintCheckboxChecked()
        {
            InitializeComponent();
        }
    }
}

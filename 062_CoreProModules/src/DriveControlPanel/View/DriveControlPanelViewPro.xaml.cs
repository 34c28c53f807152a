/*
 * WPF code-behind for a user control with no logic of its own; its constructor only loads the
 * layout defined in its XAML markup.
 */
using System.Windows.Controls;

namespace CorePro.Modules.DriveControlPanel.View
{
    /// <summary>
    /// Interaction logic for DriveControlPanelViewPro.xaml
    /// </summary>
    public partial class DriveControlPanelViewPro : UserControl
    {
        public DriveControlPanelViewPro()
        {
            InitializeComponent();
        }
    }
}

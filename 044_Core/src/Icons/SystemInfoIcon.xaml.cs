using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for SystemInfoIcon.xaml
    /// </summary>
    public partial class SystemInfoIcon : UserControl
    {
        public SystemInfoIcon()
        {
            // Loads the paired XAML; removing this call leaves the control with no visual content.
            InitializeComponent();
        }
    }
}

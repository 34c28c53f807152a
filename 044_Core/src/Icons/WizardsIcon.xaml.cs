using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for WizardsIcon.xaml
    /// </summary>
    public partial class WizardsIcon : UserControl
    {
        public WizardsIcon()
        {
            // Loads the XAML so the wizard canvas exists before first layout.
            InitializeComponent();
        }
    }
}

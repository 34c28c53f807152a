using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for WarningActive.xaml
    /// </summary>
    public partial class WarningActive : UserControl
    {
        public WarningActive()
        {
            // InitializeComponent loads the artwork from WarningActive.xaml; without it the
            // control renders empty.
            InitializeComponent();
        }
    }
}

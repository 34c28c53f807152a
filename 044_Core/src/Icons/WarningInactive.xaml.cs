using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for WarningInactive.xaml
    /// </summary>
    public partial class WarningInactive : UserControl
    {
        public WarningInactive()
        {
            // InitializeComponent loads the artwork from WarningInactive.xaml; without it the
            // control renders empty.
            InitializeComponent();
        }
    }
}

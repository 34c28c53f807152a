using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for FaultActive.xaml
    /// </summary>
    public partial class FaultActive : UserControl
    {
        public FaultActive()
        {
            // InitializeComponent loads the artwork from FaultActive.xaml; without it the control
            // renders empty.
            InitializeComponent();
        }
    }
}

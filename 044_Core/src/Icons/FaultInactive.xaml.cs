using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for FaultInactive.xaml
    /// </summary>
    public partial class FaultInactive : UserControl
    {
        public FaultInactive()
        {
            // InitializeComponent loads the artwork from FaultInactive.xaml; without it the
            // control renders empty.
            InitializeComponent();
        }
    }
}

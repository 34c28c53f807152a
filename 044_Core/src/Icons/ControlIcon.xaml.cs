using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for ControlIcon.xaml
    /// </summary>
    public partial class ControlIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first, or the named Layer_8 field stays null and nothing is
        /// drawn.
        /// </summary>
        public ControlIcon()
        {
            InitializeComponent();
        }
    }
}

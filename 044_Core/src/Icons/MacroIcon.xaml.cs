/*
 * Code-behind for a WPF user control that builds its icon from XAML in the constructor.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class MacroIcon : UserControl
    {
        public MacroIcon()
        {
            InitializeComponent();
        }
    }
}

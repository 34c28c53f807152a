/*
 * WPF user control code-behind; the constructor builds its content from the paired XAML markup.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class StopIcon : UserControl
    {
        public StopIcon()
        {
            InitializeComponent();
        }
    }
}

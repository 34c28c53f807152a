/*
 * WPF user control code-behind; its constructor loads the visuals declared in the paired XAML.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class StartIcon : UserControl
    {
        public StartIcon()
        {
            InitializeComponent();
        }
    }
}

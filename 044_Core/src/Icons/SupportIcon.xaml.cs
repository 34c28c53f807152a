/*
 * WPF user control code-behind; creating one loads the content declared in the paired XAML.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class SupportIcon : UserControl
    {
        public SupportIcon()
        {
            InitializeComponent();
        }
    }
}

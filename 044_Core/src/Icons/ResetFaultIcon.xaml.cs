/*
 * WPF user control code-behind; the constructor builds the visual content defined in the paired
 * XAML.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ResetFaultIcon : UserControl
    {
        public ResetFaultIcon()
        {
            InitializeComponent();
        }
    }
}

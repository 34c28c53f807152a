/*
 * WPF user control code-behind; constructing it loads the visual content from its paired XAML.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class SafetyIcon : UserControl
    {
        public SafetyIcon()
        {
            InitializeComponent();
        }
    }
}

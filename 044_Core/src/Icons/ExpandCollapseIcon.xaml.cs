/*
 * Code-behind for a WPF user control whose visuals come from its XAML on construction.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ExpandCollapseIcon : UserControl
    {
        public ExpandCollapseIcon()
        {
            InitializeComponent();
        }
    }
}

/*
 * WPF user control whose constructor must call InitializeComponent to build its content.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ArrowDownIcon : global::System.Windows.Controls.UserControl
    {
        public ArrowDownIcon()
        {
            InitializeComponent();
        }
    }
}

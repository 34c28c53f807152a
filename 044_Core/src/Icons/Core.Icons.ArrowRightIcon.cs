/*
 * WPF user control whose constructor must call InitializeComponent to build its content.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ArrowRightIcon : global::System.Windows.Controls.UserControl
    {
        public ArrowRightIcon()
        {
            InitializeComponent();
        }
    }
}

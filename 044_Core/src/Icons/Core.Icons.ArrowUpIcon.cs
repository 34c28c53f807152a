/*
 * WPF user control; the constructor calls InitializeComponent so its content exists after
 * construction.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ArrowUpIcon : global::System.Windows.Controls.UserControl
    {
        public ArrowUpIcon()
        {
            InitializeComponent();
        }
    }
}

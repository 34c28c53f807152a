/*
 * WPF user control; the constructor calls InitializeComponent so its content exists after
 * construction.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class ArrowLeftIcon : global::System.Windows.Controls.UserControl
    {
        public ArrowLeftIcon()
        {
            InitializeComponent();
        }
    }
}

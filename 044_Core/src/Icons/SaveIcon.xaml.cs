/*
 * WPF user control code-behind; the constructor applies the paired XAML markup as its content.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class SaveIcon : UserControl
    {
        public SaveIcon()
        {
            InitializeComponent();
        }
    }
}

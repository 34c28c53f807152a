/*
 * Code-behind for a WPF user control whose constructor loads its XAML-defined icon.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class CopyWindowIcon : UserControl
    {
        public CopyWindowIcon()
        {
            InitializeComponent();
        }
    }
}

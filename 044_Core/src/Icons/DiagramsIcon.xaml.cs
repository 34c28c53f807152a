/*
 * Code-behind for a WPF user control that loads its XAML icon markup when constructed.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class DiagramsIcon : UserControl
    {
        public DiagramsIcon()
        {
            InitializeComponent();
        }
    }
}

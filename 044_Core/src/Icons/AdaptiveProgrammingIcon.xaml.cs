/*
 * Code-behind for an icon control whose visuals are defined entirely in its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class AdaptiveProgrammingIcon : UserControl
    {
        public AdaptiveProgrammingIcon()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control; its constructor only loads the visual content declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Logique d'interaction pour OverviewIcon.xaml
    /// </summary>
    public partial class OverviewIcon : System.Windows.Controls.UserControl
    {
        public OverviewIcon()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control whose look comes entirely from its XAML markup; it adds no
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Logique d'interaction pour LocicalParametersIcon.xaml
    /// </summary>
    public partial class LocicalParametersIcon : System.Windows.Controls.UserControl
    {
        public LocicalParametersIcon()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for a WPF user control whose constructor only builds the content declared in its
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Logique d'interaction pour ParameterBrowserIcon.xaml
    /// </summary>
    public partial class ParameterBrowserIcon : UserControl
    {
        public ParameterBrowserIcon()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Logique d'interaction pour PrintIcon.xaml
    /// </summary>
    public partial class PrintIcon : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// InitializeComponent builds the Print canvas and its Layer_1 child from the markup.
        /// </summary>
        public PrintIcon()
        {
            InitializeComponent();
        }
    }
}

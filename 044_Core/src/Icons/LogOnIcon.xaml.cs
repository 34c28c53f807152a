using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for LogOnIcon.xaml
    /// </summary>
    public partial class LogOnIcon : UserControl
    {
        public LogOnIcon()
        {
            // LogOnIconCanvas stays null until this call loads the markup and assigns it.
            InitializeComponent();
        }
    }
}

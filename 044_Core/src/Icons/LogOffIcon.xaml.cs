using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for LogOffIcon.xaml
    /// </summary>
    public partial class LogOffIcon : UserControl
    {
        public LogOffIcon()
        {
            // LogOffIconCanvas stays null until this call loads the markup and assigns it.
            InitializeComponent();
        }
    }
}

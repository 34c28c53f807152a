/*
 * Code-behind for a WPF user control; construction only loads the icon's XAML content.
 */
using System.Windows.Controls;

namespace Core.Icons
{
    public partial class EventLoggerIcon : UserControl
    {
        public EventLoggerIcon()
        {
            InitializeComponent();
        }
    }
}

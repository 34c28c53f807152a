using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for CoastStopIcon.xaml
    /// </summary>
    public partial class CoastStopIcon : UserControl
    {
        /// <summary>
        /// The drawing comes only from the markup, so InitializeComponent must stay here.
        /// </summary>
        public CoastStopIcon()
        {
            InitializeComponent();
        }
    }
}

using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for DriveLoaderIcon.xaml
    /// </summary>
    public partial class DriveLoaderIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent must run before the data_logger field is used, or that field is
        /// null.
        /// </summary>
        public DriveLoaderIcon()
        {
            InitializeComponent();
        }
    }
}

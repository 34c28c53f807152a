using System.Windows;
using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for BackupRestoreIcon.xaml
    /// </summary>
    public partial class BackupRestoreIcon : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the drawing from BackupRestoreIcon.xaml; without it the
        /// control shows nothing.
        /// </summary>
        public BackupRestoreIcon()
        {
            InitializeComponent();
        }
    }
}

using System.Windows.Controls;

namespace Core.Icons
{
    /// <summary>
    /// Interaction logic for TransferToDriveIcon.xaml
    /// </summary>
    public partial class TransferToDriveIcon : UserControl
    {
        public TransferToDriveIcon()
        {
            // Builds the canvas tree from the XAML; without it the named canvases stay null.
            InitializeComponent();
        }
    }
}

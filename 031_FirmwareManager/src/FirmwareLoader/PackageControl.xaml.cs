/*
 * Defines a WPF user control whose construction consists solely of component initialization.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaktionslogik für PackageControl.xaml
    /// </summary>
    public partial class PackageDetailsControl : UserControl
    {
        public PackageDetailsControl()
        {
            // Loads the declared layout so its named elements exist after construction.
            InitializeComponent();
        }
    }
}

/*
 * Provides a WPF user control whose constructor only runs the standard component initialization.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaktionslogik für PackageFileSelectorControl.xaml
    /// </summary>
    public partial class PackageFileSelectorControl : UserControl
    {
        public PackageFileSelectorControl()
        {
            // Creates the declared child elements; skipping it leaves the control blank.
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the package details user control; its constructor only loads the layout declared
 * in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for PackageDetailsControl.xaml
    /// </summary>
    public partial class PackageDetailsControl : UserControl
    {
        public PackageDetailsControl()
        {
            InitializeComponent();
        }
    }
}

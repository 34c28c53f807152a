/*
 * Code-behind for the package file selector user control; its constructor only loads the layout
 * declared in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for PackageFileSelectorControl.xaml
    /// </summary>
    public partial class PackageFileSelectorControl : UserControl
    {
        public PackageFileSelectorControl()
        {
            InitializeComponent();
        }
    }
}

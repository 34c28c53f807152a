/*
 * Code-behind for the package software sets control; its constructor just builds the visual tree
 * declared in the matching XAML.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for PackageSoftwareSetsControl.xaml
    /// </summary>
    public partial class PackageSoftwareSetsControl : UserControl
    {
        public PackageSoftwareSetsControl()
        {
            InitializeComponent();
        }
    }
}

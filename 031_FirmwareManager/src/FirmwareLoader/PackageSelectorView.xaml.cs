/*
 * Code-behind for the package selector control, which only loads its XAML-defined layout when
 * constructed.
 */
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    ///     Interaction logic for PackageSelectorView.xaml
    /// </summary>
    public partial class PackageSelectorView : UserControl
    {
        public PackageSelectorView()
        {
            InitializeComponent();
        }
    }
}

/*
 * Code-behind for the uploading process view; its constructor only loads the layout declared in
 * XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace FirmwareManager.FirmwareLoader
{
    /// <summary>
    /// Interaction logic for UploadingProcessView.xaml
    /// </summary>
    public partial class UploadingProcessView : UserControl
    {
        public UploadingProcessView()
        {
            InitializeComponent();
        }
    }
}

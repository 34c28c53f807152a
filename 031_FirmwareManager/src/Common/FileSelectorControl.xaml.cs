/*
 * Code-behind for the file selector's WPF user control; the constructor only loads its markup
 * through InitializeComponent.
 */
using System.Windows.Controls;

namespace FirmwareManager.Common
{
    /// <summary>
    /// Interaction logic for FileSelectorControl.xaml
    /// </summary>
    public partial class FileSelectorControl : UserControl
    {
        #region Constructors

        public FileSelectorControl()
        {
            InitializeComponent();
        }

        #endregion
    }
}

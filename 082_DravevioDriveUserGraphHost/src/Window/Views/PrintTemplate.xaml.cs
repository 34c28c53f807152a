/*
 * Code-behind for a print layout control; it only loads its XAML through InitializeComponent.
 */
using System.Windows.Controls;
using Core.Lib.Localization;
using Core.Lib.Interface;

namespace Dravevio.DriveUser.GraphHost.Window.Views
{
    public partial class PrintTemplate : UserControl
    {
        public PrintTemplate()
        {
            InitializeComponent();
        }
    }
}

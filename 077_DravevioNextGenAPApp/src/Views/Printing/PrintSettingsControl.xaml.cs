/*
 * Code-behind for the print settings view. Its constructor only builds the layout declared in the
 * XAML.
 */
using System.Windows.Controls;

namespace Dravevio.NextGenAP.App.Views.Printing
{
    /// <summary>
    /// Interaction logic for PrintSettingsControl.xaml
    /// </summary>
    public partial class PrintSettingsControl : UserControl
    {
        public PrintSettingsControl()
        {
            InitializeComponent();
        }
    }
}

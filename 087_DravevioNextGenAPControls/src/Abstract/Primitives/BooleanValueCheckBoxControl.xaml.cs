/*
 * Code-behind for a check box user control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.Abstract.Primitives
{
    public partial class BooleanValueCheckBoxControl : UserControl
    {
        public BooleanValueCheckBoxControl() => this.InitializeComponent();
    }
}

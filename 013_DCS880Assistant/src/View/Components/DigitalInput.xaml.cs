/*
 * Code-behind for a control bound to one I/O parameter, storing its list position in Tag.
 */
using DCS880_Assistant.ViewModel;
using System.Windows.Controls;

namespace DCS880_Assistant.View.Components
{
    public partial class DigitalInput : UserControl
    {
        public DigitalInput(IOParameter parameter, int listIndex)
        {
            InitializeComponent();
            DataContext = parameter;
            Tag = listIndex;
        }
    }
}

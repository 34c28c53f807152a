/*
 * Shows an IOParameter in a user control by setting it as the data context that the control's XAML
 * bindings read from.
 */
using System.Windows.Controls;
using DCS880_Assistant.ViewModel;

namespace DCS880_Assistant.View.Components
{
    /// <summary>
    /// 	Interaction logic for IO Parameter.
    /// </summary>
    public partial class OutputParameter : UserControl
    {
        public OutputParameter (IOParameter parameter, int listIndex)
        {
            InitializeComponent();
            DataContext = parameter;
        }
    }
}

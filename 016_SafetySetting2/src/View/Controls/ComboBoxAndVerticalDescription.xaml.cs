/*
 * Code-behind for a WPF user control that only loads its XAML.
 */
using System.Windows.Controls;
namespace SafetySetting2.View.Controls
{
    public partial class ComboBoxAndVerticalDescription : UserControl
    {
        public ComboBoxAndVerticalDescription() { InitializeComponent(); }
    }
}

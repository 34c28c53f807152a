/*
 * Icon user control with no logic of its own; the constructor only loads its paired XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Core.Icons
{
    public partial class FirmwareManagerIcon : UserControl
    {
        public FirmwareManagerIcon()
        {
            InitializeComponent();
        }
    }
}

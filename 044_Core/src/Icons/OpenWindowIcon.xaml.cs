/*
 * Code-behind for an icon user control; InitializeComponent in the constructor builds its visuals
 * from the paired XAML.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Core.Icons
{
    public partial class OpenWindowIcon : UserControl
    {
        public OpenWindowIcon()
        {
            InitializeComponent();
        }
    }
}

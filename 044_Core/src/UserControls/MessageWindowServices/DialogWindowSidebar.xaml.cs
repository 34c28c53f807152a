/*
 * Code-behind for a sidebar user control whose content comes entirely from its XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Core.UserControls.MessageWindowServices
{
	/// <summary>
	/// Interaction logic for DialogWindowSidebar.xaml
	/// </summary>
	public partial class DialogWindowSidebar : UserControl
    {
        public DialogWindowSidebar()
        {
            // Builds the sidebar's element tree from the XAML.
            InitializeComponent();
        }
    }
}

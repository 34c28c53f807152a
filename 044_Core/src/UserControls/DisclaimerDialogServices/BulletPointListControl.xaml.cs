/*
 * Code-behind for a user control whose content and layout come entirely from its XAML markup.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Core.UserControls.DisclaimerDialogServices
{
	/// <summary>
	/// Interaction logic for BulletPointListControl.xaml
	/// </summary>
	public partial class BulletPointListControl : UserControl
    {
        public BulletPointListControl()
        {
            // Builds the control's element tree from the XAML.
            InitializeComponent();
        }
    }
}

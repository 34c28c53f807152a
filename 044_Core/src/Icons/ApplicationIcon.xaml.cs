/*
 * WPF user control whose constructor only loads the icon content declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Core.Icons
{
	/// <summary>
	/// Interaction logic for ApplicationIcon.xaml
	/// </summary>
	public partial class ApplicationIcon : System.Windows.Controls.UserControl
	{
		public ApplicationIcon()
        {
            // Instantiates the XAML markup into this control; removing it leaves nothing to
            // render.
            this.InitializeComponent();
        }
	}
}

/*
 * Code-behind for a WPF user control whose visuals come entirely from its XAML markup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Core.Icons
{
	/// <summary>
	/// Interaction logic for AboutImage.xaml
	/// </summary>
	public partial class AboutImage : System.Windows.Controls.UserControl
	{
		public AboutImage()
		{
			// Builds the control's visual tree from the XAML; without this call it shows nothing.
			this.InitializeComponent();
		}
	}
}

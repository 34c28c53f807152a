/*
 * Code-behind for a WPF logo control whose content is defined by its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Core.Icons
{
	/// <summary>
	/// Interaction logic for Logo.xaml
	/// </summary>
	public partial class DRAVEVIOLogo : System.Windows.Controls.UserControl
	{
		public DRAVEVIOLogo()
		{
			// Builds the logo's elements from XAML; omitting it yields a blank control.
			this.InitializeComponent();
		}
	}
}

/*
 * Code-behind for a WPF icon control; all drawing lives in the matching XAML file.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Core.Icons
{
	/// <summary>
	/// Interaction logic for AmplitudeLoggerIcon.xaml
	/// </summary>
	public partial class AmplitudeLoggerIcon : System.Windows.Controls.UserControl
	{
		public AmplitudeLoggerIcon()
		{
			// Creates the elements declared in XAML; skipping it leaves an empty control.
			this.InitializeComponent();
		}
	}
}

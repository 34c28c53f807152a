/*
 * WPF user control code-behind; the icon itself is drawn by the paired XAML.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Core.Icons
{
	/// <summary>
	/// Interaction logic for AddIcon.xaml
	/// </summary>
	public partial class AddIcon : System.Windows.Controls.UserControl
	{
		public AddIcon()
		{
			// Loads the XAML-defined content, so this call must stay in the constructor.
			this.InitializeComponent();
		}
	}
}

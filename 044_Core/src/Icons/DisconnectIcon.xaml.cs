/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Core.Icons
{
	public partial class DisconnectIcon : UserControl
	{
		public DisconnectIcon ()
		{
			InitializeComponent ();
		}
	}
}

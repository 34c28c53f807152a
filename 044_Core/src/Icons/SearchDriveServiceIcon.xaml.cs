/*
 * Code-behind for a user control that only loads its XAML layout.
 */
using System.Windows.Controls;
namespace Core.Icons
{
	public partial class SearchDriveServiceIcon : UserControl
	{
		public SearchDriveServiceIcon ()
		{
			InitializeComponent ();
		}
	}
}

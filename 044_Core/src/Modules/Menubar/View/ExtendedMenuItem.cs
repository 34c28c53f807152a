/*
 * Extends the WPF menu item with three settable values (a group name, an integer ordinal and a
 * path string), each stored in a backing field with no checks.
 */
namespace Core.Modules.Menubar.View
{
	public class ExtendedMenuItem : System.Windows.Controls.MenuItem
	{
		private string groupName;

		private int menuOrdinal;

		private string theXPath;

		/// <summary>
		/// These are plain CLR properties, not dependency properties, so none can be a WPF binding
		/// target.
		/// </summary>
		public string GroupName
		{
			get
			{
				return groupName;
			}
			set
			{
				groupName = value;
			}
		}

		public int MenuOrdinal
		{
			get
			{
				return menuOrdinal;
			}
			set
			{
				menuOrdinal = value;
			}
		}

		public string TheXPath
		{
			get
			{
				return theXPath;
			}
			set
			{
				theXPath = value;
			}
		}
	}
}

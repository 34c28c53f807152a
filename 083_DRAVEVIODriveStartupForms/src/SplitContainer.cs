/*
 * Subclasses SplitContainer in this namespace; its empty constructor leaves all setup to the base
 * class.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	public class SplitContainer : global::System.Windows.Forms.SplitContainer
	{
		public SplitContainer()
		{
		}
	}
}

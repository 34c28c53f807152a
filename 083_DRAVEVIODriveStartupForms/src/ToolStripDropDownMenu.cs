/*
 * Subclasses ToolStripDropDownMenu; its empty constructor adds no behaviour to the base class.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripDropDownMenu : global::System.Windows.Forms.ToolStripDropDownMenu
	{
		public ToolStripDropDownMenu()
		{
		}
	}
}

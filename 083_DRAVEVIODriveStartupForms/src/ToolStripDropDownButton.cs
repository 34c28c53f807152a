/*
 * Subclasses ToolStripDropDownButton; its empty constructor adds no behaviour to the base class.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripDropDownButton : global::System.Windows.Forms.ToolStripDropDownButton
	{
		public ToolStripDropDownButton()
		{
		}
	}
}

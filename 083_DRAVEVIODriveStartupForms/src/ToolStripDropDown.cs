/*
 * Subclasses ToolStripDropDown; its empty constructor adds no behaviour to the base class.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripDropDown : global::System.Windows.Forms.ToolStripDropDown
	{
		public ToolStripDropDown()
		{
		}
	}
}

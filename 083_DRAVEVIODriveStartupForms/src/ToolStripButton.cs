/*
 * Subclasses ToolStripButton; its empty constructor adds no behaviour to the base class.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripButton : global::System.Windows.Forms.ToolStripButton
	{
		public ToolStripButton()
		{
		}
	}
}

/*
 * Subclasses ToolStripContainer; its parameterless constructor only calls the base constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripContainer : global::System.Windows.Forms.ToolStripContainer
	{
		public ToolStripContainer() : base()
		{
		}
	}
}

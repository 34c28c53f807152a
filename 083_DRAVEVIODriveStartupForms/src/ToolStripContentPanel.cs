/*
 * Subclasses ToolStripContentPanel; its parameterless constructor only calls the base constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripContentPanel : global::System.Windows.Forms.ToolStripContentPanel
	{
		public ToolStripContentPanel() : base()
		{
		}
	}
}

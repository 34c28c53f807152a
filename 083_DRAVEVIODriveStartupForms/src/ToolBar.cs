/*
 * Subclasses the Windows Forms ToolBar; its empty constructor adds no behaviour to the base.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolBar : global::System.Windows.Forms.ToolBar
	{
		public ToolBar()
		{
		}
	}
}

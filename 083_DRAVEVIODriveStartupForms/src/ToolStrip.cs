/*
 * Subclasses the Windows Forms ToolStrip; its constructor only calls the base constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStrip : global::System.Windows.Forms.ToolStrip
	{
		public ToolStrip() : base()
		{
		}
	}
}

/*
 * Subclasses StatusBarPanel; its parameterless constructor only calls the base constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class StatusBarPanel : global::System.Windows.Forms.StatusBarPanel
	{
		public StatusBarPanel() : base()
		{
		}
	}
}

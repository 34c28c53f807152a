/*
 * Subclasses the Windows Forms StatusStrip; its empty constructor adds no behaviour to the base.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class StatusStrip : global::System.Windows.Forms.StatusStrip
	{
		public StatusStrip()
		{
		}
	}
}

/*
 * Subclasses the Windows Forms StatusBar; its empty constructor adds no behaviour to the base.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class StatusBar : global::System.Windows.Forms.StatusBar
	{
		public StatusBar()
		{
		}
	}
}

/*
 * Wraps the Windows Forms ScrollableControl in this namespace; the constructor only calls the
 * base.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ScrollableControl : global::System.Windows.Forms.ScrollableControl
	{
		public ScrollableControl() : base()
		{
		}
	}
}

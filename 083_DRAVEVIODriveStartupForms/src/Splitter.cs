/*
 * Subclasses the Windows Forms Splitter; its empty constructor adds no behaviour to the base.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class Splitter : global::System.Windows.Forms.Splitter
	{
		public Splitter()
		{
		}
	}
}

/*
 * Subclasses the Windows Forms RowStyle; its parameterless constructor only calls the base
 * constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class RowStyle : global::System.Windows.Forms.RowStyle
	{
		public RowStyle() : base()
		{
		}
	}
}

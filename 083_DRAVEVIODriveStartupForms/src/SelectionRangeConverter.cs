/*
 * Derives a SelectionRangeConverter from the Windows Forms converter with only a default
 * constructor.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class SelectionRangeConverter : System.Windows.Forms.SelectionRangeConverter
	{
		public SelectionRangeConverter() : base()
		{
		}
	}
}

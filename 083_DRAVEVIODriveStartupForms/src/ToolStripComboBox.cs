/*
 * Subclasses ToolStripComboBox; its empty constructor adds no behaviour to the base class.
 */
namespace DRAVEVIO.DriveStartup.Forms
{
	public class ToolStripComboBox : global::System.Windows.Forms.ToolStripComboBox
	{
		public ToolStripComboBox()
		{
		}
	}
}

/*
 * Subclasses the WinForms data grid view check box column, adding nothing.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridViewCheckBoxColumn : System.Windows.Forms.DataGridViewCheckBoxColumn
  {
    public DataGridViewCheckBoxColumn() { }
  }
}

/*
 * Subclasses the WinForms data grid view button column with nothing added.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridViewButtonColumn : System.Windows.Forms.DataGridViewButtonColumn
  {
    public DataGridViewButtonColumn() { }
  }
}

/*
 * Derives from the WinForms data grid boolean column, adding nothing new.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridBoolColumn : System.Windows.Forms.DataGridBoolColumn
  {
    public DataGridBoolColumn() { }
  }
}

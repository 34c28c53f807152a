/*
 * Derives from the WinForms data grid view check box cell unchanged.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridViewCheckBoxCell : System.Windows.Forms.DataGridViewCheckBoxCell
  {
    public DataGridViewCheckBoxCell() { }
  }
}

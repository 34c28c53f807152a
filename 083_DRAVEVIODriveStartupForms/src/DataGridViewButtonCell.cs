/*
 * Derives from the WinForms data grid view button cell unchanged.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridViewButtonCell : System.Windows.Forms.DataGridViewButtonCell
  {
    public DataGridViewButtonCell() { }
  }
}

/*
 * Subclasses the WinForms data grid control without changing its behavior.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGrid : System.Windows.Forms.DataGrid
  {
    public DataGrid() { }
  }
}

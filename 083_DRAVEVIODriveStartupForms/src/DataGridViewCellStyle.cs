/*
 * Derives from the WinForms data grid view cell style, adding no members.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridViewCellStyle : System.Windows.Forms.DataGridViewCellStyle
  {
    public DataGridViewCellStyle() { }
  }
}

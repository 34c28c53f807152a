/*
 * Derives from the WinForms list view column header with nothing added.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class ColumnHeader : System.Windows.Forms.ColumnHeader
  {
    public ColumnHeader() { }
  }
}

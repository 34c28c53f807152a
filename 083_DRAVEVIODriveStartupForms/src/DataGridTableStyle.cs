/*
 * Subclasses the WinForms data grid table style with no added members.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridTableStyle : System.Windows.Forms.DataGridTableStyle
  {
    public DataGridTableStyle() { }
  }
}

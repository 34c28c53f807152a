/*
 * Subclasses the WinForms data grid text box column, adding no behavior.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridTextBoxColumn : System.Windows.Forms.DataGridTextBoxColumn
  {
    public DataGridTextBoxColumn() { }
  }
}

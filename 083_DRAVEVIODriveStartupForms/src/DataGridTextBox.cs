/*
 * Derives from the WinForms data grid text box, keeping base behavior.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class DataGridTextBox : System.Windows.Forms.DataGridTextBox
  {
    public DataGridTextBox() { }
  }
}

/*
 * Subclasses the WinForms table layout column style without adding any members.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class ColumnStyle : System.Windows.Forms.ColumnStyle
  {
    public ColumnStyle() { }
  }
}

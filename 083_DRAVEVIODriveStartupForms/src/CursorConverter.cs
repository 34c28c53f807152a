/*
 * Derives from the WinForms cursor type converter, adding no conversion logic.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class CursorConverter : System.Windows.Forms.CursorConverter
  {
    public CursorConverter() { }
  }
}

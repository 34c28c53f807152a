/*
 * Derives from the WinForms color dialog, changing none of its behavior.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class ColorDialog : System.Windows.Forms.ColorDialog
  {
    public ColorDialog() { }
  }
}

/*
 * Derives from the WinForms context menu, adding no members or behavior.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class ContextMenu : System.Windows.Forms.ContextMenu
  {
    public ContextMenu() { }
  }
}

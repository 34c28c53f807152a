/*
 * Subclasses the WinForms context menu strip with no added behavior.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class ContextMenuStrip : System.Windows.Forms.ContextMenuStrip
  {
    public ContextMenuStrip() { }
  }
}

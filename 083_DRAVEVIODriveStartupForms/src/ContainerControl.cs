/*
 * Subclasses the WinForms container control, keeping all base behavior unchanged.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class ContainerControl : System.Windows.Forms.ContainerControl
  {
    public ContainerControl() { }
  }
}

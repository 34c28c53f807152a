/*
 * Subclasses the WinForms checked list box, adding no behavior of its own.
 */
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  public class CheckedListBox : System.Windows.Forms.CheckedListBox
  {
    public CheckedListBox() { }
  }
}

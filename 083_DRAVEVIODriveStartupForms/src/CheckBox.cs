/*
 * Subclasses the WinForms check box without new behavior, tagging it with a localized display-name
 * resource key and an embedded toolbox bitmap.
 */
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using System.Resources;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
  [LocalizedDisplayName("SD.Toolbox.Controls.CheckBox.DisplayName")]
  [ToolboxBitmap(typeof (CheckBox), "Resources.DRAVEVIO.DriveStartup.Forms.CheckBox.bmp")]
  public class CheckBox : System.Windows.Forms.CheckBox
  {
    public CheckBox() { }
  }
}

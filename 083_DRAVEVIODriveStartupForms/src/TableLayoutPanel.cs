/*
 * Makes the table layout panel take focus when clicked, before the base raises MouseDown. Its
 * toolbox bitmap comes from an embedded resource.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	[AlwaysEnabled]
	[ToolboxBitmapAttribute(typeof(TableLayoutPanel), "Resources.DRAVEVIO.DriveStartup.Forms.TableLayoutPanel.bmp")]
	public class TableLayoutPanel : global::System.Windows.Forms.TableLayoutPanel
	{
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			base.OnMouseDown(e);
		}
	}
}

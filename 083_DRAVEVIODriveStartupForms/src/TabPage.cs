/*
 * Makes a tab page take input focus on a mouse press before the base handler raises MouseDown.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using System.ComponentModel;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	[AlwaysEnabled]
	[ToolboxItemAttribute(false)]
	public class TabPage : global::System.Windows.Forms.TabPage
	{
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();
			base.OnMouseDown(e);
		}
	}
}

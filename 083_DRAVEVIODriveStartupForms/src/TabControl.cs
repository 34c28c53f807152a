/*
 * Extends the tab control with a Tooltip text property. The text is shown through a ToolTip
 * component that the constructor creates inside the control's own component container.
 */
using DRAVEVIO.DriveStartup.WizardEngine;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.Forms
{
	[ToolboxBitmapAttribute(typeof(TabControl), "Resources.DRAVEVIO.DriveStartup.Forms.TabControl.bmp")]
	[AlwaysEnabled]
	public class TabControl : global::System.Windows.Forms.TabControl
	{
		private System.ComponentModel.IContainer components = new System.ComponentModel.Container();
		private System.Windows.Forms.ToolTip toolTip;
		private string tooltip;

		public TabControl() : base()
		{
			toolTip = new System.Windows.Forms.ToolTip(components);
		}

		public string Tooltip
		{
			get
			{
				return tooltip;
			}
			set
			{
				tooltip = value;
				// Attaches the text to the control itself rather than to any single page.
				toolTip.SetToolTip(this, value);
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The container and tooltip are freed only on this branch, while base cleanup runs
			// either way.
			if (Disposing && (components != null))
			{
				components.Dispose();
				toolTip.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}

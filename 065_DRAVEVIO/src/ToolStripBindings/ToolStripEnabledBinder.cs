/*
 * Connects a ToolStripItem to SiteAwareComponent: clicking the item raises a site change carrying
 * the item's Tag, and SetEnabled switches the item's Enabled state, queuing the change onto the
 * parent strip's GUI thread when called from elsewhere.
 */
using System;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using Bindings;
using DriveStartup.Events;

namespace ToolStripBindings
{
    internal class ToolStripEnabledBinder : SiteAwareComponent
	{
		private readonly object _item;

		public ToolStripEnabledBinder(ToolStripItem item)
			: base(item)
		{
			_item = item;
			item.Click += OnItemClick;
		}

		private void OnItemClick(object sender, EventArgs e)
		{
			SiteChangedEventArgs args = new SiteChangedEventArgs();
			args.SetSite(((ToolStripItem)_item).Tag);
			OnSiteChanged(this, args);
		}

		public override void SetEnabled(bool value)
		{
			ToolStrip parent = ((ToolStripItem)_item).GetCurrentParent();
			// Without a current parent, there is no control to marshal through, so Enabled is set
			// on the calling thread.
			if (parent != null && parent.InvokeRequired)
			{
				FormsExtensions.BeginInvokeOnGui(parent, () => ((ToolStripItem)_item).Enabled = value);
				return;
			}

			((ToolStripItem)_item).Enabled = value;
		}
	}
}

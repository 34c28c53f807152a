/*
 * Stores views keyed by channel and drive node, each also tagged with a window GUID, so callers
 * can find or remove an entry by either key. AddView refuses a second entry for a channel and node
 * pair that is already present. GUIDs are not checked for duplicates, so GUID lookups and removals
 * act on the first matching entry in insertion order.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dravevio.NextGenAP.ComposerModule.Pro
{
	public class DriveDictionary
	{
		private List<DriveItem> listView;

		public DriveDictionary()
		{
			listView = new List<DriveItem>();
		}

		public void AddView(int channel, int driveNode, Guid windowGuid, IView view)
		{
			// A pair already present is logged as an error and the stored entry is kept unchanged.
			if(GetView(channel, driveNode) == null)
			{
				listView.Add(new DriveItem(channel, driveNode, windowGuid, view));
			}
			else
			{
				Logger.Instance.Error(ResourceStrings.BGY1Lys3XZ2gYwFK3G.if3Vv9WSgt(0));
			}
			return;
		}

		public IView GetView(int channel, int driveNode)
		{
			// Returns null when no entry matches the channel and node pair.
			return listView.Where(view => view.Channel == channel && view.DriveNode == driveNode).Select(view => view.View).FirstOrDefault();
		}

		public DriveItem GetDriveItem(Guid windowGuid)
		{
			return listView.Where(view => view.WindowGuid == windowGuid).FirstOrDefault();
		}
		public void RemoveView(int channel, int driveNode)
		{
			// Only the first match is removed, and a missing pair is silently ignored.
			DriveItem driveItem = listView.FirstOrDefault(x => x.Channel == channel && x.DriveNode == driveNode);
			if (driveItem != null)
			{
				listView.Remove(driveItem);
			}
		}
		public void RemoveView(Guid windowGuid)
		{
			DriveItem driveItem = listView.FirstOrDefault(x => x.WindowGuid == windowGuid);
			if (driveItem != null)
			{
				listView.Remove(driveItem);
			}
		}
	}

	public class DriveItem
	{
		internal int Channel;
		internal int DriveNode;
		internal Guid WindowGuid;
		internal IView View;

		public DriveItem(int channel, int driveNode, Guid windowGuid, IView view)
		{
			Channel = channel;
			DriveNode = driveNode;
			WindowGuid = windowGuid;
			View = view;
		}
	}
}

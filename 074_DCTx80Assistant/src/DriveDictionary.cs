/*
 * Keeps a list of drive entries, each pairing a channel and drive node with a window Guid and a
 * view. Callers find or remove entries by either the channel/node pair or the window Guid. AddView
 * refuses a second view for a pair whose view is already found. Every lookup is a linear scan that
 * returns the first match or null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Core.Lib.Interface;

namespace DCTx80_Assistant
{
    public class DriveDictionary
    {
        #region Fields

        private List<DriveItem> drivesDictionary;
        /// <summary>
        /// Returns the live list rather than a copy, so changes made through it affect every lookup
        /// here.
        /// </summary>
        public List<DriveItem> DriveItems { get { return this.drivesDictionary; } }

        #endregion // Fields

        public void AddView(int channel, int driveNode, Guid windowGuid, IView view)
        {
            // Duplicate detection uses only channel and drive node. The window Guid is not
            // compared, so two entries may share a Guid.
            var exist = this.GetView(channel, driveNode);

            if (exist == null)
                this.drivesDictionary.Add(new DriveItem(channel, driveNode, windowGuid, view));
            else
                Core.Lib.BaseClass.Logger.Instance.Error("D x80: adding the existing view ignored");
        }

        public DriveItem GetDriveItem(int channel, int driveNode)
        {
            // Returns null when no entry has both the channel and the drive node.
            var drive = (from view in this.drivesDictionary
                         where view.CHANNEL == channel && view.DRIVE_NODE == driveNode
                         select view).FirstOrDefault();

            return drive;
        }

        public DriveItem GetDriveItem(Guid windowGuid)
        {
            // If several entries share this Guid, the earliest one added is returned.
            var drive = (from view in this.drivesDictionary
                         where view.WINDOW_GUID == windowGuid
                         select view).FirstOrDefault();

            return drive;
        }

        public IView GetView(int channel, int driveNode)
        {
            var view = (from drive in this.drivesDictionary
                        where drive.CHANNEL == channel && drive.DRIVE_NODE == driveNode
                        select drive.VIEW).FirstOrDefault();

            return view;
        }

        public void RemoveView(int channel, int driveNode)
        {
            var viewItem = (from view in this.drivesDictionary
                            where view.CHANNEL == channel && view.DRIVE_NODE == driveNode
                            select view).FirstOrDefault();

            // Only the first match is removed. When nothing matches, the call does nothing.
            if (viewItem != null)
                this.drivesDictionary.Remove(viewItem);
        }

        public void RemoveView(Guid windowGuid)
        {
            var viewItem = (from view in this.drivesDictionary
                            where view.WINDOW_GUID == windowGuid
                            select view).FirstOrDefault();

            if (viewItem != null)
                this.drivesDictionary.Remove(viewItem);
        }

        public DriveDictionary()
        {
            // The list starts empty and is assigned only here, so DriveItems does not return null.
            this.drivesDictionary = new List<DriveItem>();
        }
    }


}

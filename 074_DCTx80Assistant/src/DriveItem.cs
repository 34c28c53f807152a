/*
 * Holds one drive entry: a channel, a drive node, a window Guid and a view, all set by the
 * constructor.
 */
using System;

using Core.Lib.Interface;

namespace DCTx80_Assistant
{
    public class DriveItem
    {
        /// <summary>
        /// The fields are internal, so DriveDictionary's queries read them directly, while code
        /// outside the assembly sees only the read-only properties.
        /// </summary>
        internal int CHANNEL;
        internal int DRIVE_NODE;
        internal IView VIEW;
        internal Guid WINDOW_GUID;

        public int Channel => CHANNEL;
        public int DriveNode => DRIVE_NODE;
        public Guid WindowGuid => WINDOW_GUID;
        public IView View => VIEW;

        public DriveItem(int channel, int driveNode, Guid windowGuid, IView view)
        {
            this.CHANNEL = channel;
            this.DRIVE_NODE = driveNode;
            this.WINDOW_GUID = windowGuid;
            this.VIEW = view;
        }
    }
}

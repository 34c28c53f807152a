/*
 * A drive-connection message carrying one flag that says whether the user interface should reflect
 * edit or demo mode.
 */
using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    public class UpdateUserInterfaceMessage : BaseDriveConnectionMessage
    {
        public UpdateUserInterfaceMessage(int channel, int driveNode, bool isEditOrDemoMode) : base(channel, driveNode)
        {
            IsEditOrDemoMode = isEditOrDemoMode;
        }

        public bool IsEditOrDemoMode
        {
            get;
            set;
        }
    }
}

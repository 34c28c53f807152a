using Dravevio.NextGenAP.Core.Messages;

namespace Dravevio.NextGenAP.App.Messages
{
    /// <summary>
    /// The IsEditOrDemoMode flag tells receivers whether edit or demo mode is active.
    /// </summary>
    public class UpdateUserInterfaceMessage : BaseDriveConnectionMessage
    {
        public bool IsEditOrDemoMode
        {
            get;
            set;
        }
    }
}

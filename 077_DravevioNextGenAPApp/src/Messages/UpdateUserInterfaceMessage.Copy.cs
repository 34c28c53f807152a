/*
 * Requests an interface update, with IsEditOrDemoMode telling receivers which mode applies.
 */
using Dravevio.NextGenAP.Core.Drive;
using Dravevio.NextGenAP.Core.Messages;
namespace Dravevio.NextGenAP.App.Messages
{
    public class UpdateUserInterfaceMessage : BaseDriveConnectionMessage
    {
        public bool IsEditOrDemoMode { get; set; }
    }
}

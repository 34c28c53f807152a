/*
 * Declares coordination of log-on and log-off privilege between owners. CancelAssign takes one
 * drive id or several, an owner and a cancellation Action, and returns the IEventedRequest that
 * CancelRelease takes back. DenyAssign and DenyRelease work on a plain owner object. The Execute
 * methods run cancel operations for all drives or for one channel and node, with a timeout and a
 * callback that receives EventedRequestsFinishedEventArgs.
 */
using Core.Lib.Events;
using Core.Tasks;
using System;
using System.Collections.Generic;

namespace Core.UserAuthentication
{
    public interface ILogOnOffPrivilegeResolver
    {
        event EventHandler<LogOnOffPrivilegeChangeEventArgs> OnLogOnOffPrivilegeChange;

        bool IsAllowed { get; }

        IEventedRequest CancelAssign(IEnumerable<IDriveId> driveIds, object owner, Action cancellationOperation);
        IEventedRequest CancelAssign(IDriveId driveId, object owner, Action cancellationOperation);
        bool CancelRelease(IEventedRequest request);
        bool DenyAssign(object owner);
        bool DenyRelease(object owner);
        void ExecuteCancelOperations(Action<EventedRequestsFinishedEventArgs> executionFinishedCallback, int timeoutMs);
        void ExecuteCancelOperationsForDrive(int driveChannel, int driveNode, Action<EventedRequestsFinishedEventArgs> executionFinishedCallback, int timeoutMs);
    }
}

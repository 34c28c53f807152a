/*
 * Declares a request that wraps one Action for a set of drive ids and an owner. Initialize
 * supplies the drive ids, owner and Action. Execute and Finish each return a bool,
 * OperationFinished is declared as its event, and flags expose its stage.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;

namespace Core.Tasks
{
    public interface IEventedRequest
    {
        event EventHandler<EventedRequestFinishedEventArgs> OperationFinished;

        int AffectedDriveCount { get; }
        IEnumerable<IDriveId> DriveIds { get; }
        string Id { get; }
        bool IsAboutToExecute { get; set; }
        bool IsExecuting { get; }
        bool IsFinished { get; }
        bool IsInitialized { get; }
        Action Operation { get; }
        object Owner { get; }

        bool Execute();
        bool Finish();
        void Initialize(IEnumerable<IDriveId> driveIds, object owner, Action operation);
        bool IsForDrive(int driveChannel, int driveNode);
    }
}

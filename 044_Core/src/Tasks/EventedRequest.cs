/*
 * Tracks a one-shot request that runs a callback against a set of drives and reports completion
 * through an event. Execute starts nothing until Initialize has supplied drive ids, an owner and
 * an operation. Execute hands the operation to the thread pool without awaiting it, and completion
 * is signalled only when something later calls Finish, which raises OperationFinished. The status
 * flags are ints written with Interlocked.Exchange.
 */
namespace Core.Tasks;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Core.Lib.Interface;

public class EventedRequest : IEventedRequest {

    private const int False = 0;
    private const int True = 1;

    private readonly ICustomLogger logger;

    /// <summary>
    /// Each flag holds only 0 or 1, and the getters test that bit against True.
    /// </summary>
    private int isAboutToExecute = False;
    private int isExecuting = False;
    private int isFinished = False;

    public EventedRequest(ICustomLogger logger) {
        this.logger = logger;
        this.Id = Guid.NewGuid().ToString();
    }

    public event EventHandler<EventedRequestFinishedEventArgs> OperationFinished;

    public Int32 AffectedDriveCount => this.DriveIds?.Count() ?? 0;

    public IEnumerable<IDriveId> DriveIds { get; protected set; }
    public String Id { get; }

    public Boolean IsAboutToExecute {
        get => (isAboutToExecute & True) == True;
        set => Interlocked.Exchange(ref this.isAboutToExecute, value ? True : False);
    }

    public Boolean IsExecuting {
        get => (isExecuting & True) == True;
        private set => Interlocked.Exchange(ref this.isExecuting, value ? True : False);
    }

    public Boolean IsFinished {
        get => (isFinished & True) == True;
        private set => Interlocked.Exchange(ref this.isFinished, value ? True : False);
    }

    /// <summary>
    /// Stays false once Finish succeeds, so a finished request cannot be executed again.
    /// </summary>
    public Boolean IsInitialized => !IsFinished && Owner != null && Operation != null;

    public Action Operation { get; protected set; }

    public Object Owner { get; protected set; }

    public Boolean Execute() {
        if (IsInitialized) {
            IsExecuting = true;
        }
        else {
            logger.Warn($"Attempting to execute task[{this.Id}] but it is not initialized MUST INVESTIGATE");
            return false;
        }

        IsAboutToExecute = false;

        logger.Debug($"Executing task[{this.Id}]");

        // The returned task is discarded, so exceptions in Operation do not reach the caller, and
        // Finish is not called here.
        _ = Task.Run(Operation);

        return true;
    }

    public Boolean Finish() {
        // Finish succeeds only after a successful Execute, and only once: a second call sees
        // IsFinished true and returns false.
        if (!IsExecuting) {
            return false;
        }

        if (IsFinished) {
            return false;
        }

        IsFinished = true;

        logger.Debug($"Finishing task[{this.Id}]");

        IsExecuting = false;

        this.OperationFinished?.Invoke(this, new EventedRequestFinishedEventArgs(this));

        return true;

    }

    public void Initialize(IEnumerable<IDriveId> driveIds, Object owner, Action operation) {
        // Copies the sequence into a new list, so later changes to the caller's collection do not
        // alter DriveIds.
        this.DriveIds = new List<IDriveId>(driveIds);
        this.Owner = owner;
        this.Operation = operation;
    }

    public Boolean IsForDrive(Int32 driveChannel, Int32 driveNode) {
        return this.DriveIds?.Any(driveId => driveId.DriveChannel == driveChannel && driveId.DriveNode == driveNode) ?? false;
    }

}

using System.Collections.Generic;
using System.Linq;
using Core.Lib.Events;
using Core.Lib.Interface;
using Core.Tasks;
using Unity;
using System;


namespace Core.UserAuthentication
{
    #region assembly
    /// <summary>
    /// Resolves the access rights for write operations to the drives, based on the <see cref="ILogOnOffPrivilegeResolver"/> interface.
    /// </summary>
    /// <seealso cref="ILogOnOffPrivilegeResolver" />
    public class LogOnOffPrivilegeResolver : ILogOnOffPrivilegeResolver
    {
        #region fields

        /// <summary>
        /// The registered privilege data by owner.
        /// </summary>
        private readonly Dictionary<object, LogOnOffPrivilegeReferenceItemData> _privilegeReleases;

        private readonly ICustomLogger _logger;

        /// <summary>
        /// Synchronizes the access to the <see cref="_privilegeReleases"/> list.
        /// </summary>
        private readonly object _cancelLockObject;

        /// <summary>
        /// Synchronizes the access to the <see cref="_cancelRequests"/> list.
        /// </summary>
        private readonly object _denyingLockObject;

        /// <summary>
        /// The dependency injection container
        /// </summary>
        private readonly IUnityContainer _unityContainer;

        private bool _isDisposed;

        /// <summary>
        /// True = it's allowed to access and change informations at this drive, otherwise False.
        /// </summary>
        private bool _isAllowed;

        /// <summary>
        /// A kind of a queue, which have to be worked away
        /// </summary>
        private List<IEventedRequest> _cancelRequests;

        #endregion fields


        #region events

        /// <summary>
        /// Occurs if the <see cref="IsAllowed"/>-property is changed.
        /// </summary>
        public event EventHandler<LogOnOffPrivilegeChangeEventArgs> OnLogOnOffPrivilegeChange;


        #endregion events


        #region properties

        /// <summary>
        /// Gets the number of registered cancel operations.
        /// </summary>
        /// <value>The number of cancel operations.</value>
        public int CancelOperationCount
        {
            get
            {
                lock (_cancelLockObject)
                {
                    return _privilegeReleases.Values.Sum(item => item.CancelOperations.Count);
                }
            }
        }

        /// <summary>
        /// Gets the number of requests that denying the access to the drives.
        /// </summary>
        /// <value>The amount of denying requests.</value>
        public int DenyingRequestCount
        {
            get
            {
                lock (_cancelLockObject)
                {
                    return _privilegeReleases.Sum(kvp => kvp.Value.DenyingRequestCount);
                }
            }
        }

        /// <summary>
        /// Gets the Flag, if write operations to drive de is allowed
        /// </summary>
        /// <value>Allowing flag.</value>
        public bool IsAllowed
        {
            get { return _isAllowed; }
            private set
            {
                // The event is raised only on an actual change, so repeated denies by several
                // owners produce one "denied" notification.
                if (value == _isAllowed)
                    return;
                _isAllowed = value;
                // The delegate is copied to a local so that a handler unsubscribing on another
                // thread between the null check and the call cannot cause a
                // NullReferenceException.
                var logonPrivChangeEv = OnLogOnOffPrivilegeChange;
                if (logonPrivChangeEv != null)
                    logonPrivChangeEv(this, new LogOnOffPrivilegeChangeEventArgs(_isAllowed));
            }
        }

        #endregion properties


        #region construction

        /// <summary>
        /// Initializes a new instance of the <see cref="LogOnOffPrivilegeResolver" /> class.
        /// </summary>
        /// <param name="unityContainer">The dependency injection container.</param>
        /// <param name="logger">a logger object for logging informations</param>
        public LogOnOffPrivilegeResolver(IUnityContainer unityContainer, ICustomLogger logger)
        {
          
            _cancelLockObject = new object();
            _denyingLockObject = new object();
            _privilegeReleases = new Dictionary<object, LogOnOffPrivilegeReferenceItemData>();
            _unityContainer = unityContainer;
            // Access starts as allowed. It only becomes denied after a DenyAssign.
            _isAllowed = true;
            _logger = logger;
            _cancelRequests = new List<IEventedRequest>();
          
            
        }

        #endregion construction


        #region methods

        /// <summary>
        /// Adds a cancel request for a drive (put this aside for later execution or cancelling).
        /// </summary>
        /// <param name="driveIds">The drive ids.</param>
        /// <param name="owner">The owner or identifier of this action. This identifier is needed again to reduce 
        /// the inhibit count of logOnOff privileges. All parameters must be method equals.</param>
        /// <param name="cancellationOperation">The operation the executor (who has registered the <see cref="OnLogOnOffPrivilegeChange"/>)
        /// must exec to cancel the action which may not allowed while resetting error or disabling controller e.a. It is recommended
        /// that these operations are able cancel a by the <paramref name="owner"/> refered <see cref="IEventedRequest"/>.</param>
        /// <returns>The evented request for manage the execution and cancelling of the operation or null if the parameters is not correct.</returns>
        public IEventedRequest CancelAssign(IEnumerable<IDriveId> driveIds, object owner,
            Action cancellationOperation)
        {
            // driveIds is enumerated here and again for logging and in Initialize. A lazy sequence
            // is therefore evaluated several times.
            if (owner == null || driveIds == null || driveIds.Count() <= 0 || cancellationOperation == null)
            {
                _logger.Warn("LogOnOffPrivilegeResolver.CancelAssign: The submitted parameters can't be nothing.");
                return null;
            }
            _logger.Debug("LogOnOffPrivilegeResolver.CancelAssign: To affecting, " + driveIds.Count().ToString() +
                          " drives will be handled by " + owner.ToString());
            return AddCancelRequest(driveIds, owner, cancellationOperation);
        }

        /// <summary>
        /// Adds a cancel request for a drive (put this aside for later execution or cancelling).
        /// </summary>
        /// <param name="driveId">The drive id.</param>
        /// <param name="owner">The owner or identifier of this action. This identifier is needed again to reduce 
        /// the inhibit count of logOnOff privileges. All parameters must be method equals.</param>
        /// <param name="cancellationOperation">The operation the executor (who has registered the <see cref="OnLogOnOffPrivilegeChange"/>)
        /// must exec to cancel the action which may not allowed while resetting error or disabling controller e.a. It is recommended
        /// that these operations are able cancel a by the <paramref name="owner"/> refered <see cref="IEventedRequest"/>.</param>
        /// <returns>
        /// The evented request for manage the execution and cancelling of the operation or null if the parameters is not correct.
        /// </returns>
        public IEventedRequest CancelAssign(IDriveId driveId, object owner, Action cancellationOperation)
        {
            // A null driveId still makes a one-element list, so it passes the count check.
            return CancelAssign(new List<IDriveId>() {driveId}, owner, cancellationOperation);
        }

        /// <summary>
        /// Removes the according to the <paramref name="request"/> parameter instruction.
        /// Its important to use the same IEventedRequest instance and the subscribed event-handler can do for it.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>true, if removing object was successful, otherwise false.</returns>
        public bool CancelRelease(IEventedRequest request)
        {
            if (request == null)
            {
                _logger.Warn("LogOnOffPrivilegeResolver.CancelRelease: Its to releasing cancel operation requested for");
                return false;
            }
            _logger.Debug("LogOnOffPrivilegeResolver.CancelRelease: Releasing cancel operation requested for " +
                          request.AffectedDriveCount.ToString() + " drives will be handled by " + request.Owner?.ToString());
            // The request is finished before it is removed, so its own state is closed even if
            // removal from the list fails and false is returned.
            request.Finish();
            return RemoveCancelRequest(request);
        }

        /// <summary>
        /// Clears all registered informations.
        /// </summary>
        public void Clear()
        {
            // Entries are disposed outside _cancelLockObject and before the dictionary is cleared.
            // Entries in _cancelRequests are kept.
            foreach (LogOnOffPrivilegeReferenceItemData item in _privilegeReleases.Values)
                item.Dispose();
            lock (_cancelLockObject)
            {
                _privilegeReleases.Clear();
            }
            // Going through the property raises OnLogOnOffPrivilegeChange only if access was
            // denied before the clear.
            IsAllowed = true;
        }

        /// <summary>
        /// Sets the status to inhibit the access to the drive.
        /// </summary>
        /// <param name="owner">The owner or identificator..</param>
        /// <returns>True, if setting was successful, otherwise False.</returns>
        public bool DenyAssign(object owner)
        {
            if (owner == null)
            {
                _logger.Warn("LogOnOffPrivilegeResolver.DenyAssign: The owner can't be nothing.");
                return false;
            }
            _logger.Debug("LogOnOffPrivilegeResolver.DenyAssign: Writes are locked by: " + owner.ToString());
            // This creates an entry if the owner is not yet registered. Owners are matched with
            // Dictionary key equality, so the same object, or one that compares equal, must be
            // passed to DenyRelease.
            LogOnOffPrivilegeReferenceItemData privilegeReferenceItemData = GetPrivilegeReferenceItemDataByRegisteredOwner(owner);
            privilegeReferenceItemData.DenyingRequestCount = privilegeReferenceItemData.DenyingRequestCount + 1;
            // The flag is recomputed from the sum over all owners rather than this owner's count,
            // so access stays denied while any owner still holds a deny.
            IsAllowed = DenyingRequestCount <= 0;
            return true;
        }

        /// <summary>
        /// Releases the status to shut the access write for this objct
        /// </summary>
        /// <param name="owner">The owner or identificator..</param>
        /// <returns>
        ///   <c>true</c> if releasing informations was successful, otherwise <c>false</c>.
        /// </returns>
        public bool DenyRelease(object owner)
        {
            if (owner == null)
            {
                _logger.Warn("LogOnOffPrivilegeResolver.DenyRelease: The owner can't be nothing.");
                return false;
            }

            _logger.Debug("LogOnOffPrivilegeResolver.DenyRelease: Writes are releasing by: " + owner.ToString());
            LogOnOffPrivilegeReferenceItemData privilegeReferenceItemData = GetPrivilegeReferenceItemDataByRegisteredOwner(owner);
            // This is decremented without a lower bound. A release with no matching assign can
            // push the owner's count below zero, and that negative value offsets other owners'
            // denies in the sum.
            privilegeReferenceItemData.DenyingRequestCount = privilegeReferenceItemData.DenyingRequestCount - 1;
            // The owner's entry is dropped once it has no denies and no cancel operations left. A
            // later assign for the same owner gets a fresh entry with a count of zero.
            RemovePrivilegeReferenceItemDataIfEmpty(owner, privilegeReferenceItemData);
            IsAllowed = DenyingRequestCount <= 0;
            return true;
        }

        /// <summary>
        /// Releases all managed resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Executes all registered cancel operations asynchronously.
        /// </summary>
        /// <param name="executionFinishedCallback">The callback invoked when the execution has finished.</param>
        /// <param name="timeoutMs">The timeout in ms.</param>
        public void ExecuteCancelOperations(Action<EventedRequestsFinishedEventArgs> executionFinishedCallback, int timeoutMs)
        {
            lock (_denyingLockObject)
            {
                // The list is copied so that completion-time removals from _cancelRequests do not
                // change the collection handed to the handler. Unlike the per-drive variant, no
                // request is filtered or marked here.
                ExecuteOperations(new List<IEventedRequest>(_cancelRequests), executionFinishedCallback, timeoutMs);
            }
        }

        /// <summary>
        /// Executes the specified operation for one drive to execute or cancel this action (this can happen just once the async execution)
        /// </summary>
        /// <param name="driveChannel">The drive channel.</param>
        /// <param name="driveNode">The drive node.</param>
        /// <param name="executionFinishedCallback">The execution finished callback.</param>
        /// <param name="timeoutMs">The timeout ms.</param>
        public void ExecuteCancelOperationsForDrive(int driveChannel, int driveNode, Action<EventedRequestsFinishedEventArgs> executionFinishedCallback, int timeoutMs)
        {
            List<IEventedRequest> executionRequests = new List<IEventedRequest>();
            lock (_denyingLockObject)
            {
                // Only initialized requests that are neither executing nor already marked are
                // picked. Marking them IsAboutToExecute inside the lock stops a second call for
                // the same drive from picking them up before the async handler starts.
                executionRequests.AddRange(_cancelRequests.Where(request => 
                        request.IsForDrive(driveChannel, driveNode) && !request.IsAboutToExecute && !request.IsExecuting && request.IsInitialized));
                foreach (IEventedRequest request in executionRequests)
                {
                    request.IsAboutToExecute = true;             
                }
            }
            // Execution starts outside the lock, so the handler's work and its completion callback
            // never run while _denyingLockObject is held.
            ExecuteOperations(executionRequests, executionFinishedCallback, timeoutMs);
        }
        
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected void Dispose(bool disposing)
        {
            if (_isDisposed)
                return;
            // Dispose(false) only sets the flag. All cleanup goes through Clear, which raises the
            // change event when access was denied.
            if (disposing)
                Clear();
            _isDisposed = true;
        }

        /// <summary>
        /// Adds the cancel request.
        /// </summary>
        /// <param name="driveIds">The drive ids.</param>
        /// <param name="owner">The owner.</param>
        /// <param name="cancelOperation">The cancel operation.</param>
        /// <returns>IEventedRequest.</returns>
        protected IEventedRequest AddCancelRequest(IEnumerable<IDriveId> driveIds, object owner, Action cancelOperation)
        {
            // The owner's entry decides whether the operation is accepted. When it refuses, no
            // EventedRequest is created and the caller gets null, the same result as invalid
            // parameters.
            if (!GetPrivilegeReferenceItemDataByRegisteredOwner(owner).AddCancelOperation(cancelOperation))
                return null;
            EventedRequest eventedCancelRequest = new EventedRequest(_logger);
            eventedCancelRequest.Initialize(driveIds, owner, cancelOperation);
            // _cancelRequests is changed here under _denyingLockObject, the same lock the execute
            // methods read it under.
            lock (_denyingLockObject)
            {
                _cancelRequests.Add(eventedCancelRequest);
            }
            return eventedCancelRequest;
        }

        /// <summary>
        /// Removes the cancel request.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>bool.</returns>
        protected bool RemoveCancelRequest(IEventedRequest request)
        {
            if (request == null)
            {
                _logger.Warn("LogOnOffPrivilegeResolver.RemoveCancelRequest: The owner and the operation " +
                             "paramter can't be nothing.");
                return false;
            }
            LogOnOffPrivilegeReferenceItemData privilegeReferenceItemData = GetPrivilegeReferenceItemDataByRegisteredOwner(request.Owner);
            // The owner is looked up again by request.Owner, so an entry that was already removed
            // is recreated and then pruned by the next call.
            privilegeReferenceItemData.RemoveCancelOperation(request.Operation);
            RemovePrivilegeReferenceItemDataIfEmpty(request.Owner, privilegeReferenceItemData);
            lock (_denyingLockObject)
            {
                return _cancelRequests.Remove(request);
            }
        }

        /// <summary>
        /// Removes the registered item data of the <paramref name="owner"/> if it holds no more data.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="privilegeReferenceItemData">The registered item data of the owner.</param>
        private void RemovePrivilegeReferenceItemDataIfEmpty(object owner, LogOnOffPrivilegeReferenceItemData privilegeReferenceItemData)
        {
            if (privilegeReferenceItemData.ContainsData)
                return;
            lock (_cancelLockObject)
            {
                _privilegeReleases.Remove(owner);
            }
            privilegeReferenceItemData.Dispose();
        }

        /// <summary>
        /// Executes the operations.
        /// </summary>
        /// <param name="requests">The list of requests to executes.</param>
        /// <param name="executionFinishedCallback">The execution finished callback.</param>
        /// <param name="timeoutMs">The timeout ms. Recommended value is 1000ms.</param>
        private void ExecuteOperations(List<IEventedRequest> requests, Action<EventedRequestsFinishedEventArgs> executionFinishedCallback, int timeoutMs)
        {
            // An empty batch never reaches the request handler. The callback still fires right
            // away with success set to true and an empty list, so callers always get exactly one
            // completion.
            if (requests.Count <= 0)
            {
                if (executionFinishedCallback != null)
                    executionFinishedCallback(new EventedRequestsFinishedEventArgs(true, new List<IEventedRequest>(requests)));
                return;
            }
            IEventedRequestHandler eventedCancelRequestHandler = _unityContainer.Resolve<IEventedRequestHandler>();
            // definition of the callback wrapper.
            EventHandler<EventedRequestsFinishedEventArgs> eventedRequestHandlerExecutionFinishedHandler = null;
            //  + callback
            eventedRequestHandlerExecutionFinishedHandler = (sender, args) =>
            {
                eventedCancelRequestHandler.ExecutionFinished -= eventedRequestHandlerExecutionFinishedHandler;
                // RemoveCancelRequest looks up the owner's entry and creates a new one if it is
                // gone. The prune loop below then drops any such empty entry again.
                foreach (IEventedRequest request in args.ExecutedRequests)
                {
                    RemoveCancelRequest(request);
                    // This also removes the executed operation from every owner's entry, not just
                    // the request owner's. It reads the dictionary under _cancelLockObject, so
                    // concurrent writers wait while the callback runs.
                    lock (_cancelLockObject)
                    {
                        foreach (LogOnOffPrivilegeReferenceItemData item in _privilegeReleases.Values)
                        {
                            item.RemoveCancelOperation(request.Operation);
                        }
                        // The keys are copied first because RemovePrivilegeReferenceItemDataIfEmpty
                        // removes entries from the dictionary being iterated.
                        foreach (object owner in new List<object>(_privilegeReleases.Keys))
                        {
                            RemovePrivilegeReferenceItemDataIfEmpty(owner, _privilegeReleases[owner]);
                        }
                    }
                }
                if (executionFinishedCallback != null)
                    executionFinishedCallback(args);
            };
            //  + event register
            eventedCancelRequestHandler.ExecutionFinished += eventedRequestHandlerExecutionFinishedHandler;
            // + start
            eventedCancelRequestHandler.ExecuteAsync(requests, timeoutMs);
        }
   
        /// <summary>
        /// Gets the registered item data by the <paramref name="owner"/>.
        /// </summary>
        /// <param name="owner">The handler..</param>
        /// <returns>LogOnOffPrivilegeReferenceItemData.</returns>
        private LogOnOffPrivilegeReferenceItemData GetPrivilegeReferenceItemDataByRegisteredOwner(object owner)
        {
            LogOnOffPrivilegeReferenceItemData privilegeReferenceItemData;
            lock (_cancelLockObject)
            {
                if (!_privilegeReleases.ContainsKey(owner))
                {
                    privilegeReferenceItemData = new LogOnOffPrivilegeReferenceItemData();
                    _privilegeReleases.Add(owner, privilegeReferenceItemData);
                }
                else
                {
                    privilegeReferenceItemData = _privilegeReleases[owner];
                }
            }
            return privilegeReferenceItemData;
        }
        #endregion methods
    }
    #endregion assembly
}

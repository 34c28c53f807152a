using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core.Lib.Interface;
using Unity;
using Core.Lib.VirtualDrive;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Manages instances representing the virtual drives running on other apps/processes/nodes.
    /// Communicates with other applications via <see cref="IVirtualDriveLauncher"/>.
    /// </summary>
    internal class VirtualDriveInstancesManager : IVirtualDriveInstancesManager, IDisposable
    {
        #region Fields

        private readonly object accessLock = new object();
        private IUnityContainer container = null;
        private bool isDisposed = false;
        private ICustomLogger logger = null;
        private IRequestsRegistry requestsRegistry = null;
        private IVirtualDriveLauncher vdLauncher = null;
        /// <summary>
        /// All the drive instances known to this app.
        /// </summary>
        private List<IVirtualDriveInstance> virtualDriveInstances = new List<IVirtualDriveInstance>();
        /// <summary>
        /// Whether no drives are being run, so that drive updates from the main app are ignored.
        /// </summary>
        private bool virtualDriveManagerClosing = true;
        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes the IVirtualDriveInstancesManager instance.
        /// </summary>
        /// <param name="container">The unity container.</param>
        /// <param name="logger">The logger used for logging.</param>
        /// <param name="requestsRegistry">The registry of the pending requests.</param>
        public VirtualDriveInstancesManager(IUnityContainer container, ICustomLogger logger, IRequestsRegistry requestsRegistry)
        {
            this.container = container;
            this.logger = logger;
            this.requestsRegistry = requestsRegistry;

            this.InitializeVdLauncher();
        }
        #endregion Constructors

        #region Properties
        public bool IsInitialized { get; private set; } = false;
        #endregion Properties

        #region Methods Publ

        /// <summary>
        /// Closes all the virtual nodes with given IDs, asynchronously.
        /// </summary>
        /// <param name="nodes">IDs of the drives to close.</param>
        public async Task<bool> CloseDrivesAsync(IEnumerable<int> nodes)
        {
            if (!CanCallRequest(nodes)) return false;

            // This part of the method executes asynchronously, without blocking the main thread
            await Task.Run(() => this.DrivesRequest(nodes, (id, callback) => this.vdLauncher.CloseRequest(id, callback)));

            // The flag is set back for every close, so status updates arriving afterwards are
            // ignored until the next RunVirtualDrivesAsync.
            this.virtualDriveManagerClosing = true;

            // Remove all the virtual drive instances with the given IDs
            this.virtualDriveInstances.RemoveAll(x => nodes.Contains(x.NodeId));
            return true;
        }

        /// <summary>
        ///  Disables the virtual nodes with with given IDs, asynchronously. A disabled virtual node still reserves its ID and name.
        /// </summary>
        /// <param name="nodes">IDs of the drives to disable.</param>
        public async Task<bool> DisableDrivesAsync(IEnumerable<int> nodes)
        {
            if (!CanCallRequest(nodes)) return false;

            // The count must match how many requests DrivesRequest manages to send. Node IDs with
            // no known instance are skipped there, which makes DriveRequestAsync report failure.
            var numOfNodes = nodes.Count();
            using (var handler = new DisableRequestHandler(this.logger, count: numOfNodes))
            {
                return await DriveRequestAsync(handler,
                                               (h) => this.DrivesRequest(nodes, (id, callback) => this.vdLauncher.DisableRequest(id, callback), h, DisableRequestId),
                                               numOfNodes,
                                               (x) => true,
                                               false);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// Enables the virtual nodes with with given IDs, asynchronously. A disabled virtual node still reserves its ID and name.
        /// Normally, a drive is disabled it is running in a separate process while a custom drive simulated parameter map is generated manually.
        /// </summary>
        /// <param name="nodes">IDs of the drives to enable.</param>
        public async Task<bool> EnableDrivesAsync(IEnumerable<int> nodes)
        {
            // Check if we can process the request at all
            // If we can't we return false right away and don't process the rest of the method
            if (!CanCallRequest(nodes)) return false;

            // A node ID without a known instance lowers the handled count below this number, so
            // the whole call returns false.
            var numOfNodes = nodes.Count();
            using (var handler = new EnableRequestHandler(this.logger, count: numOfNodes))
            {
                return await DriveRequestAsync(handler,
                                               (h) => this.DrivesRequest(nodes, (id, callback) => this.vdLauncher.EnableRequest(id, callback), h, EnableRequestId),
                                               numOfNodes,
                                               (x) => true,
                                               false);
            }
        }

        /// <summary>
        /// Gets the available drive types as a list of strings with each string being a distinct drive type.
        /// </summary>
        /// <returns>Available drive types as a list of strings with each string being a distinct drive type.</returns>
        public List<string> GetAvailableDriveTypes()
        {
            if (!IsInitialized) return new List<string>();

            // A lost connection gives an empty list rather than an error.
            if (!this.vdLauncher.IsConnected) return new List<string>();

            var types = this.vdLauncher?.GetAvailableDrivesTypes()?.Select(x => x.DriveTypeName).ToList();
            return types ?? new List<string>();
        }

        /// <summary>
        /// Runs the virtual drive of the given type (with a virtual parameter list bound) on the specified number of nodes, asynchronously. 
        /// The nodes are assigned automatically by the main application.
        /// </summary>
        /// <param name="virtualDriveType">Virtual drive type to be used in the virtual nodes.</param>
        /// <param name="count">Number of nodes/virtual drives to be created.</param>
        public async Task<RunVirtualDrivesResult> RunVirtualDrivesAsync(string virtualDriveType, int count)
        {
            if (string.IsNullOrEmpty(virtualDriveType))
            {
                this.logger.Debug("virtual drive type could not be determined, aborting virtual drive creation process");
                var result_abort = Task.FromResult(RunVirtualDrivesResult.Failed);
                return await result_abort;
            }

            // Clearing the flag before any request is sent lets RetrieveDrives record the drives
            // that answer the run requests. While it stays true, every status update is dropped.
            this.virtualDriveManagerClosing = false;

            using (var handler = new RunRequestHandler(this.logger, count: count))
            {
                // The factory ignores its argument and reads the handler captured here, so the
                // result carries the nodes this RunRequestHandler collected during the request.
                var successRequestResultFactory = new Func<IRequestHandler, RunVirtualDrivesResult>((x) => new RunVirtualDrivesResult(true, handler.Nodes));

                // This part of the method executes asynchronously, without blocking the main thread
                var requestResult = 
                    await DriveRequestAsync(handler, (h) => this.RunVirtualDrivesProcess(h, virtualDriveType, count),
                                            count,
                                            successRequestResultFactory,
                                            RunVirtualDrivesResult.Failed);

                // If we have a success we return it directly
                if (!ReferenceEquals(requestResult, RunVirtualDrivesResult.Failed)) return requestResult;

                this.logger.Debug($"{nameof(RunVirtualDrivesAsync)}: failed to run {count} virtual drives");
                this.logger.Debug($"{nameof(RunVirtualDrivesAsync)}: {handler.Nodes.Count} virtual drives to clean up");

                // Shut down the drives that were started before the failure
                if (handler.Nodes.Count > 0)
                {
                    await DisableDrivesAsync(handler.Nodes);
                    await CloseDrivesAsync(handler.Nodes);
                }

                return await Task.FromResult(RunVirtualDrivesResult.Failed);
            }
        }
        #endregion Methods Publ

        #region Methods Protd Static

        protected internal static string DisableRequestId(Guid id)
        {
            return string.Format("Disable{0}", id);
        }

        protected internal static string EnableRequestId(Guid id)
        {
            return string.Format("Enable{0}", id);
        }

        protected internal static string GetDriveName(string id, int position)
        {
            return string.Format("{0} {1}", id, position);
        }

        #endregion Methods Protd Static

        #region Methods Protd

        /// <summary>
        /// The node IDs are enumerated here and again by callers, so a lazy sequence should give
        /// the same items each time.
        /// </summary>
        protected internal bool CanCallRequest(IEnumerable<int> nodes)
        {
            if (!IsInitialized)
            {
                this.logger.Debug($"{nameof(VirtualDriveInstancesManager)} not initialized, aborting virtaul drive pool");
                return false;
            }

            if (nodes == null)
            {
                this.logger.Debug($"{nameof(nodes)} cannot be null, aborting virtaul drive pool");
                return false;
            }
            // An empty node list counts as a failed request and returns false, not true.
            if (nodes.Count() == 0)
            {
                this.logger.Debug($"{nameof(nodes)} parameters is empty, aborting virtual drive pool");
                return false;
            }
            return true;
        }

        protected internal bool DriveRequest(Guid driveId, Action<Guid, Action<object, string, VdRequestStatus>> request, int timeout)
        {
            if (request == null)
            {
                this.logger.Debug($"{nameof(request)} parameter is null, aborting virtual drive pool");
                return false;
            }

            if (driveId == Guid.Empty)
            {
                this.logger.Debug($"{nameof(driveId)} parameter is empty, aborting virtual drive pool");
                return false;
            }

            if (!this.vdLauncher.IsConnected)
            {
                this.logger.Error("main window is busy in a drive pool operation, aborting virtual drive pool");
                return false;
            }

            var result = false;
            var requestFinishedEvent = new ManualResetEvent(false);

            // The launcher may call back on another thread. The event hands the status across, and
            // a Success status is the only thing that gives a true result.
            Action<object, string, VdRequestStatus> callback = (obj, msg, status) =>
            {
                result = (status == VdRequestStatus.OK);
                requestFinishedEvent.Set();
            };

            // lock access to the launcher to avoid multiple requests at the same time
            lock (this.accessLock)
            {
                request(driveId, callback);
            }

            // wait for the request to be processed
            if (!requestFinishedEvent.WaitOne(timeout))
            {
                this.logger.Debug($"{nameof(DriveRequest)} timed out for {driveId}");
                return false;
            }

            return result;
        }

        /// <summary>
        /// Frees the launcher, the requests registry and the known drive instances.
        /// </summary>
        /// <param name="disposing">Whether the managed resources are to be freed.</param>
        protected virtual void Dispose(bool disposing)
        {
            // A second call to Dispose does nothing.
            if (this.isDisposed)
            {
                return;
            }

            if (disposing)
            {
                this.IsInitialized = false;

                if (this.virtualDriveInstances != null)
                {
                    this.virtualDriveInstances.Clear();
                }

                if (this.requestsRegistry != null)
                {
                    ((IDisposable)this.requestsRegistry).Dispose();
                    this.requestsRegistry = null;
                }

                if (this.vdLauncher != null)
                {
                    this.vdLauncher.Dispose();
                    this.vdLauncher = null;
                }

                this.logger = null;
                this.container = null;
            }

            this.isDisposed = true;
        }

        /// <summary>
        /// Sends the request to all the known drives with the given node IDs in parallel, executed on the worker thread.
        /// </summary>
        /// <param name="nodes">IDs of the drives to send the request to.</param>
        /// <param name="request">The request to send to the main app.</param>
        /// <param name="handler">The handler the requests are registered with, if any.</param>
        /// <param name="requestIdFactory">Derives the registered request ID from the drive identifier, if any.</param>
        /// <returns>The number of successfull requests.</returns>
        private int DrivesRequest(IEnumerable<int> nodes, Action<Guid, Action<object, string, VdRequestStatus>> request, IRequestHandler handler = null, Func<Guid, string> requestIdFactory = null)
        {
            if (nodes == null || request == null)
            {
                return 0;
            }

            // Requests are registered only when both a handler and an ID factory are given, as for
            // enable and disable. Close requests are never registered.
            var useRegistry = handler != null && requestIdFactory != null;
            var succeededRequestCount = 0;
            var drives = new List<IVirtualDriveInstance>();

            foreach (var nodeId in nodes)
            {
                // Duplicate node IDs in the input add the same drive more than once, so it
                // receives the request more than once.
                var drive = this.virtualDriveInstances.FirstOrDefault(x => x.NodeId == nodeId);

                if (drive == null)
                {
                    this.logger.Debug($"{nameof(DrivesRequest)}: drive with node {nodeId} doesn't exist");
                }
                else
                {
                    drives.Add(drive);
                }
            }

            Parallel.ForEach(drives, drive =>
            {
                var requestId = string.Empty;

                if (useRegistry)
                {
                    requestId = requestIdFactory(drive.Identifier);
                    this.requestsRegistry.RegisterRequest(handler, requestId);
                }

                // Each drive waits up to 30000 ms for its callback.
                if (this.DriveRequest(drive.Identifier, request, 30000))
                {
                    Interlocked.Increment(ref succeededRequestCount);
                }
                else if (useRegistry)
                {
                    this.requestsRegistry.UnregisterRequest(requestId);
                }
            });

            return succeededRequestCount;
        }

        /// <summary>
        /// Registers the handler, runs the request on the worker thread and waits until the handler finished.
        /// </summary>
        /// <returns>The result of the success factory, or the failure result.</returns>
        private async Task<T> DriveRequestAsync<T>(IRequestHandler handler, Func<IRequestHandler, int> request, int expectedRequestsCount, Func<IRequestHandler, T> successRequestResultFactory, T failureResult)
        {
            if (IsInitialized == false)
            {
                this.logger.Debug($"called {nameof(DriveRequestAsync)} when virtual drive pool wasn't initialized");
                var result_abort = Task.FromResult(failureResult);
                return await result_abort;
            }

            if (handler == null || request == null || successRequestResultFactory == null)
            {
                this.logger.Debug($"called {nameof(DriveRequestAsync)} with NULL request handler");
                var result_abort = Task.FromResult(failureResult);
                return await result_abort;
            }

            if (expectedRequestsCount <= 0)
            {
                this.logger.Debug($"{nameof(DriveRequestAsync)}: expectedRequestsCount = {expectedRequestsCount} <= 0, skipping vd operation");
                var result_abort = Task.FromResult(failureResult);
                return await result_abort;
            }

            this.logger.Debug($"{nameof(DriveRequestAsync)}: expectedRequestsCount = {expectedRequestsCount}, handler = {handler?.GetType().ToString()}");

            // The handler is registered before any request is sent on the worker thread, so that
            // requests registered against it are matched to it.
            this.requestsRegistry.RegisterHandler(handler);

            // move to the worker thread and wait
            var handledRequestsCount = await Task.Run(() => request(handler));
            // When fewer requests are handled than expected, the handler's expected count is
            // lowered before waiting. That way it can still finish with the requests that were
            // sent, for example 2 of 3, and the cleanup path learns which nodes started. The call
            // as a whole still returns failure.
            var countMismatch = handledRequestsCount != expectedRequestsCount;

            if (countMismatch)
            {
                handler.ChangeExpectedHandledRequestCount(handledRequestsCount);
            }

            // The wait for all requests to finish is capped at 50000 ms and runs off the calling
            // thread. The handler is unregistered afterwards whether or not it finished.
            var handlerFinished = await Task.Run(() => handler.WaitOnRequestFinished(50000));

            this.requestsRegistry.UnregisterHandler(handler);

            if (countMismatch)
            {
                this.logger.Debug($"{nameof(DriveRequestAsync)}: only {handledRequestsCount} requests were handled");
                return await Task.FromResult(failureResult);
            }

            if (handlerFinished == true)
            {
                return successRequestResultFactory(handler);
            }

            this.logger.Debug($"{nameof(DriveRequestAsync)}: request didn't finish, {handledRequestsCount} requests were handled");
            return await Task.FromResult(failureResult);
        }

        /// <summary>
        /// Communicates to the main app to create virtual drives with given parameters, executed on the worker thread.
        /// </summary>
        /// <param name="virtualDriveType">Virtual drive type to be used in the virtual nodes.</param>
        /// <param name="count">Number of nodes/virtual drives to be created.</param>
        private int RunVirtualDrivesProcess(IRequestHandler handler, string virtualDriveType, int count)
        {
            // A number of consecutively successfull requests
            var succeedeedRequestCount = 0;

            // The loop stops at the first lost connection or refused request, so the returned
            // count equals the number of consecutive requests sent from index 0.
            for (var i = 0; i < count; i++)
            {
                if (!this.vdLauncher.IsConnected)
                {
                    this.logger.Error("OnRunRequest: Connection to main app lost");
                    break;
                }

                // The name is built from the handler identifier and the position, for example "abc
                // 2" for i = 2. RetrieveDrives matches a drive's Name against this registered
                // request ID.
                var vdName = GetDriveName(handler.Identifier, i);
                this.requestsRegistry.RegisterRequest(handler, vdName);

                if (!this.vdLauncher.RunRequest(vdName, virtualDriveType))
                {
                    this.logger.Error("OnRunRequest: Run request failed");
                    // A refused request is unregistered so the handler does not wait for a drive
                    // that will never report.
                    this.requestsRegistry.UnregisterRequest(vdName);
                    break;
                }

                succeedeedRequestCount++;
            }

            return succeedeedRequestCount;
        }

        private void InitializeVdLauncher()
        {
            try
            {
                // The manager stays uninitialized unless every step succeeds and the launcher
                // reports a connection. All public requests are refused while it is uninitialized.
                this.IsInitialized = false;

                if (!container.IsRegistered<IVirtualDriveLauncherFactory>())
                {
                    return;
                }

                IVirtualDriveLauncherFactory vdLauncherFactory = this.container.Resolve<IVirtualDriveLauncherFactory>();
                if (vdLauncherFactory == null) { return; }

                this.vdLauncher = (IVirtualDriveLauncher)vdLauncherFactory.Create();
                if(this.vdLauncher == null) { return; }

                // RetrieveDrives becomes the launcher's status callback, so it may run on a
                // launcher thread.
                this.vdLauncher.Initialize(this.RetrieveDrives);

                // The connection is checked only once here. Later requests check IsConnected again
                // themselves.
                this.IsInitialized = this.vdLauncher.IsConnected;
            }
            catch (Exception e)
            {
                this.IsInitialized = false;
                this.logger.Debug(e.ToString());
            }
        }

        private void RetrieveDrives(IEnumerable<VdInstanceData> externalVirtualDrives)
        {
            // While no drives are being run, updates are ignored and unknown drives are not added
            // to the known list.
            if (this.virtualDriveManagerClosing)
            {
                return;
            }

            foreach (var data in externalVirtualDrives)
            {
                // Each entry is cast to VirtualDriveInstance, and null or Empty entries are
                // skipped with a log message.
                var externalVirtualDrive = (VirtualDriveInstance)data;

                if (externalVirtualDrive == null || externalVirtualDrive == VirtualDriveInstance.Empty)
                {
                    this.logger.Debug($"Invalid virtual drive instance received from main app:\n{data?.ToString()}");
                    continue;
                }

                // Drives are matched by Identifier. An unknown drive is added the first time it is
                // reported, which is how run requests produce new instances.
                var virtualDrive = this.virtualDriveInstances.FirstOrDefault(x => x.Identifier == externalVirtualDrive.Identifier);

                if (virtualDrive == null)
                {
                    this.virtualDriveInstances.Add(externalVirtualDrive);
                    virtualDrive = externalVirtualDrive;
                }

                // If we are waiting for the other app to respond to some of the requests we call callback to inform it that the request has been processed

                // Derive the names of the requests, only one is of importance for this method
                string[] requstTypes = { virtualDrive.Name, VirtualDriveInstancesManager.DisableRequestId(virtualDrive.Identifier), VirtualDriveInstancesManager.EnableRequestId(virtualDrive.Identifier) };
                foreach (var requestType in requstTypes)
                {
                    if (this.requestsRegistry.IsRequestRegistered(requestType))
                    {
                        this.requestsRegistry.HandleRequestChange(requestType, virtualDrive);
                    }
                }

                // The status is copied last, so a drive already in the list keeps its own instance
                // and gets the newly reported status.
                virtualDrive.Status = externalVirtualDrive.Status;
            }
        }
        #endregion Methods Protd
    }
}

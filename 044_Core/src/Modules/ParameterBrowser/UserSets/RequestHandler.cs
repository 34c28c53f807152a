using System;
using System.Threading;
using Core.Lib.Interface;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Base for handlers that wait until a set number of requests on registered instances have
    /// finished; subclasses decide when an instance is handled and when the whole set is done.
    /// </summary>
    internal abstract class RequestHandler : IRequestHandler, IDisposable
    {
        private readonly string _identifier;
        private int _expectedHandledRequestCount;
        private readonly ICustomLogger _logger;
        private ManualResetEvent _requestFinishedEvent;

        private bool _disposed;

        /// <summary>
        /// Creates a <see cref="RequestHandler"/> instance with a given number of expected finished requests.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="count">The number of expected finished requests.</param>
        protected RequestHandler(ICustomLogger logger, int count)
        {
            ExpectedHandledRequestCount = count;
            _logger = logger;
            _requestFinishedEvent = new ManualResetEvent(false);
            // A fresh GUID per handler separates the log lines of handlers that run at the same
            // time.
            _identifier = System.Guid.NewGuid().ToString();

            logger.Debug($@"Handler created. Expected count = {ExpectedHandledRequestCount} ({Identifier})");
        }

        public string Identifier => _identifier;

        /// <summary>
        /// Gets the expected count of handled requests.
        /// </summary>
        protected int ExpectedHandledRequestCount
        {
            get => _expectedHandledRequestCount;
            private set => _expectedHandledRequestCount = value;
        }

        /// <summary>
        /// Gets the <see cref="ICustomLogger"/>
        /// </summary>
        protected ICustomLogger Logger => _logger;

        /// <summary>
        /// Gets the control object that is used to signal a finished request.
        /// </summary>
        protected ManualResetEvent RequestFinishedEvent
        {
            get => _requestFinishedEvent;
            private set => _requestFinishedEvent = value;
        }

        /// <summary>
        /// Gets a boolean value indicating whether the request is finished or not.
        /// </summary>
        protected abstract bool IsFinished { get; }

        /// <summary>
        /// The method that is called if the status of an instance changes, including the start of a req
        /// uest.
        /// </summary>
        /// <param name="instance">The affected <see cref="IVirtualDriveInstance"/> instance.</param>
        /// <returns><c>true</c> if this handler is focused on the delivered instance, <c>false</c> otherwise.</returns>
        protected abstract bool HandleStatusChange(IVirtualDriveInstance instance);

        /// <summary>
        /// Changes the internal value of the expected handled request count and checks if all
        /// requests are handled and the <see cref="RequestFinishedEvent"/> can be set.
        /// </summary>
        /// <param name="count">The new count to be applied.</param>
        public void ChangeExpectedHandledRequestCount(int count)
        {
            Logger.Debug($@"Expected count changed {ExpectedHandledRequestCount}/{count}");
            ExpectedHandledRequestCount = count;
            // Lowering the count can complete the set without any further status event, so
            // completion is checked here as well as in OnStatusChanged.
            if (IsFinished)
            {
                RequestFinishedEvent.Set();
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Registers the <see cref="IVirtualDriveInstance"/> which will send status messages.
        /// </summary>
        /// <param name="instance">The instance creating status events.</param>
        public void Register(IVirtualDriveInstance instance)
        {
            // Null and the shared empty instance are skipped, because subscribing to them would
            // never yield a real status change.
            if (instance != null && instance != VirtualDriveInstance.Empty)
            {
                instance.StatusChanged += OnStatusChanged;
                Logger.Debug($@"Registered for instance {instance.Name}.");
            }
            else
            {
                Logger.Debug(@"Missing instance for handler registration");
            }
        }

        /// <summary>
        /// Puts the current thread in a waiting state with an associated timeout.
        /// </summary>
        /// <param name="timeout">The timeout in milliseconds.</param>
        /// <returns><c>true</c> anytime within the timeout <see cref="RequestFinishedEvent"/> is signaled, <c>false</c> on timeout.</returns>
        public bool WaitOnRequestFinished(int timeout)
        {
            // A timeout returns false without checking IsFinished, so callers cannot tell a
            // late-finished set from an unfinished one by this result alone.
            if (!_requestFinishedEvent.WaitOne(timeout))
            {
                Logger.Debug(@"Reached the specified timeout. Request handler considered finished.");
                return false;
            }

            // The event is manual-reset and never reset here, so once set every later wait returns
            // at once and only IsFinished decides the result.
            return IsFinished;
        }

        /// <summary>
        /// Disposes this <see cref="RequestHandler"/>, the <see cref="Dispose()"/> method invokes this method with disposing set to <c>true</c>.
        /// </summary>
        /// <param name="disposing">Indicates if the method is called from the <see cref="IDisposable.Dispose"/> method instead of the finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Disposing a second time is harmless because _disposed guards the body and
                    // the property is cleared after disposal.
                    if (RequestFinishedEvent != null)
                    {
                        RequestFinishedEvent.Dispose();
                        RequestFinishedEvent = null;
                    }
                }

                _disposed = true;
            }
        }

        private void OnStatusChanged(object sender, VdStatusEventArgs args)
        {
            if (sender is IVirtualDriveInstance instance)
            {
                // Events raised by the empty instance are ignored even when it is the sender,
                // matching the rule in Register.
                if (instance == VirtualDriveInstance.Empty)
                {
                    return;
                }

                // The handler unsubscribes only from instances it claims, so an instance it
                // ignores keeps raising events into this handler.
                if (HandleStatusChange(instance))
                {
                    // this class handles the event
                    instance.StatusChanged -= OnStatusChanged;

                    if (IsFinished)
                    {
                        // the finished state message was received already
                        // -> set the control object
                        Logger.Debug($@"StatusChanged event received by {GetType()}.");

                        // The null check covers events that arrive after Dispose has released and
                        // cleared the event.
                        RequestFinishedEvent?.Set();
                    }
                }
            }
        }
    }
}

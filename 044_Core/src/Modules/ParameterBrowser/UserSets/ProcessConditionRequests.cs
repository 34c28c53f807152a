using Core.Lib.Interface;
using Core.Lib.VirtualDrive;
using System.Threading;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Handle the events for the status change of the virtual drives, waiting until the drive is ready
    /// </summary>
    internal class EnableRequestHandler : RequestHandler
    {
        public EnableRequestHandler(ICustomLogger logger, int count) : base(logger, count)
        {
        }
        /// <summary>
        /// Counts Ready notifications; it is incremented with Interlocked because status changes
        /// may arrive on several threads.
        /// </summary>
        private int _readyDrives;

        protected override bool IsFinished
        {
            get
            {
                // The comparison uses <= rather than ==, so repeated Ready notifications for the
                // same drive still leave the request finished.
                return ExpectedHandledRequestCount <= _readyDrives;
            }
        }

        protected override bool HandleStatusChange(IVirtualDriveInstance instance)
        {
            switch (instance.Status)
            {
                // Only the Ready state counts toward completion; every other status is ignored,
                // and false is returned.
                case VdStatus.Running:
                    Logger.Debug(string.Format("Requested drive {0} is ready", instance.NodeId));
                    break;
                default:
                    // all other states are not relevant for this request
                    return false;
            }

            // if the state changed to ready, the request has been handled
            // we have to notify the state change
            Interlocked.Increment(ref _readyDrives);
            return true;
        }
    }

    internal class DisableRequestHandler : RequestHandler
    {
        public DisableRequestHandler(ICustomLogger logger, int count) : base(logger, count)
        {
        }

        /// <summary>
        /// Counts notifications of drives that have left Ready, including those that ended in an
        /// error state.
        /// </summary>
        private int _disabledDrives;

        protected override bool IsFinished
        {
            get
            {
                // Finished once the number of non-Ready notifications reaches the expected count;
                // a drive reported twice is counted twice.
                return ExpectedHandledRequestCount <= _disabledDrives;
            }
        }

        protected override bool HandleStatusChange(IVirtualDriveInstance instance)
        {
            switch (instance.Status)
            {
                // A Ready status means the drive is still on, so it does not count.
                case VdStatus.Running:
                    // the drive is still running, the request is not yet handled
                    return false;
                // Any status other than Ready, including an error, counts as disabled.
                default:
                    // Error is allowed here!
                    // the intention is to check the drive is not running in a control mode be disabling it
                    Logger.Debug(string.Format("Requested drive {0} is no longer ready", instance.NodeId));
                    break;
            }

            // if the state changed away from ready, the request has been handled
            // we have to notify the state change
            Interlocked.Increment(ref _disabledDrives);

            return true;
        }
    }
}

/*
 * Runs a nested dispatcher loop on the current thread and returns once the queue has drained down
 * to Background priority. Callers can use it to let pending UI work run in the middle of a method.
 */
namespace Core.Utils
{
    using System.Security.Permissions;
    using System.Windows.Threading;

    public class PumpMessage : Core.Interfaces.IPumpMessage
    {
        /// <summary>
        /// Processes all pending messages of the current dispatcher queue.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        public void DoEvents()
        {
            try
            {
                var frame = new DispatcherFrame();
                // Because the exit callback is queued at Background priority, higher-priority work
                // already waiting runs first.
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    DispatcherPriority.Background,
                    new DispatcherOperationCallback(this.ExitFrame),
                    frame);
                // This call blocks and keeps pumping messages until ExitFrame sets Continue to
                // false on this same frame.
                Dispatcher.PushFrame(frame);
            }
            catch
            {
            }
        }

        private object ExitFrame(object state)
        {
            var frame = state as DispatcherFrame;
            if (frame != null)
            {
                frame.Continue = false;
            }

            return null;
        }
    }
}

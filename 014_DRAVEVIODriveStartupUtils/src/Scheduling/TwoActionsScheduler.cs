/*
 * Extends ActionScheduler so that each Invoke overload first prunes the shared task list, then
 * passes the action and continuation to the base implementation unchanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DRAVEVIO.DriveStartup.Utils.Scheduling
{
    public class TwoActionsScheduler : ActionScheduler
    {
        public override void Invoke<TResult>(System.Func<CancellationToken, TResult> action, Action<Task<TResult>> continueWithAction)
        {
            if (ActiveCount > 0)
            {
                lock (m_lockObject)
                {
                    // The listed statuses cover every TaskStatus except Running and
                    // WaitingForChildrenToComplete, so only tasks still executing are kept.
                    // Pruning happens under m_lockObject and is skipped when ActiveCount is zero.
                    m_tasks.RemoveAll(t => t.Status == TaskStatus.WaitingToRun || t.Status == TaskStatus.RanToCompletion ||
                                           t.Status == TaskStatus.Faulted || t.Status == TaskStatus.WaitingForActivation ||
                                           t.Status == TaskStatus.Created || t.Status == TaskStatus.Canceled);
                }
            }
            base.Invoke(action, continueWithAction);
        }

        public override void Invoke(Action<CancellationToken> action, Action<Task> continueWithAction = null)
        {
            if (ActiveCount > 0)
            {
                lock (m_lockObject)
                {
                    // This is the same filter as in the generic overload, with the statuses listed
                    // in a different order.
                    m_tasks.RemoveAll(t => t.Status == TaskStatus.WaitingToRun ||
                                           t.Status == TaskStatus.Faulted || t.Status == TaskStatus.RanToCompletion ||
                                           t.Status == TaskStatus.WaitingForActivation || t.Status == TaskStatus.Created ||
                                           t.Status == TaskStatus.Canceled);
                }
            }
            base.Invoke(action, continueWithAction);
        }
    }
}

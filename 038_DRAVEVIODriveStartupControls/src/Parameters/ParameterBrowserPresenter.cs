/*
 * Presents a lazily loaded tree of channels, their groups and each group's parameters, and fetches
 * group and parameter lists off the UI thread. Selecting a channel or group node queues a browsing
 * operation, and one BackgroundWorker drains the queue in order. Each result goes back through
 * ProgressChanged, which marks the node Browsed, fills and expands it. While work is pending, a
 * 150 ms timer steps through the frames of an animated progress image and repaints the nodes still
 * loading. Cancelling clears the queue and tells the view, and the group browser's accessibility
 * changes mask or unmask the view.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.Controls.Common;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    public class ParameterBrowserPresenter : IParameterBrowserPresenter, IDisposable
    {
        protected bool m_disposed;
        /// <summary>
        /// Guards the browsing queue between the worker and the caller thread; being static, it is
        /// shared by every presenter instance.
        /// </summary>
        private static readonly object _lockObject = new object();
        private readonly IGroupBrowser m_GroupBrowser;
        private readonly IDSLoggerManager m_LoggerManager;
        private readonly int m_ProgressFrameCount;
        /// <summary>
        /// The head is the operation that is running: DoWork peeks it, runs it and dequeues it only
        /// after reporting, so the timer still sees its node as loading.
        /// </summary>
        private readonly Queue<BrowsingOperation> m_QueueBrowsingOperations;

        private IParametersProvider m_ParameterProvider;
        private readonly Image m_ProgressImage;
        private readonly Timer m_ProgressTimer;
        /// <summary>
        /// Index of the next animation frame, kept in the range 0 to m_ProgressFrameCount - 1.
        /// </summary>
        private int m_ProgressTimerShiftIndex;
        private BackgroundWorker m_Worker;

        public ParameterBrowserPresenter(IGroupBrowser groupBrowser, IParameterBrowserView view, IDSLoggerManager loggerManager)
        {
            m_QueueBrowsingOperations = new Queue<BrowsingOperation>();
            m_ProgressImage = Properties.Resources.Progress;
            m_LoggerManager = loggerManager;
            m_GroupBrowser = groupBrowser;
            // The worker must exist before any node can be expanded, because ExpandNodeAsync reads
            // its CancellationPending and IsBusy.
            SetupWorker();
            m_ProgressFrameCount = m_ProgressImage.GetFrameCount(FrameDimension.Time);
            m_ProgressTimer = new Timer { Interval = 150 };
            // Removing before adding keeps the handler subscribed exactly once.
            m_ProgressTimer.Tick -= OnProgressTimerTick;
            m_ProgressTimer.Tick += OnProgressTimerTick;
            View = view;
            View.ProgressImage = m_ProgressImage;
            m_GroupBrowser.AccessibilityChanged += OnAccessibilityChanged;
        }

        public virtual event EventHandler<ParameterEventArgs> ParameterDoubleClick;

        public virtual event EventHandler<ParameterEventArgs> ParamterSelected;

        public virtual bool DownloadParametersDefinition { get; set; }

        public virtual IParametersProvider ParameterProvider
        {
            get => m_ParameterProvider;
            set => m_ParameterProvider = value;
        }

        public virtual IParameterBrowserView View { get; private set; }

        /// <summary>
        /// Returns true only if a browse was running; the wait cursor set here is reset to Default
        /// in WorkerCompleted once the cancelled run ends.
        /// </summary>
        public virtual bool CancelBrowsing()
        {
            var isCancelled = m_Worker.IsBusy;
            if (isCancelled)
            {
                View.Cursor = Cursors.WaitCursor;
                m_Worker.CancelAsync();
            }
            return isCancelled;
        }

        public virtual void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// A channel with a non-empty name limits the tree to that single channel; otherwise every
        /// channel from the group browser is listed.
        /// </summary>
        public virtual void Initialize(IChannelInfo channel = null)
        {
            if (!string.IsNullOrEmpty(channel?.Name))
            {
                View.Channels = new List<string>() { channel.Name };
                return;
            }

            View.Channels = m_GroupBrowser.Browse();
        }

        public virtual void OnChannelSelected(NodeEventArgs e)
        {
            // Non-string entries are dropped, and group names are sorted with AlphanumericComparer
            // before they become child nodes.
            ExpandNodeAsync(e, () => m_GroupBrowser.BrowseChannel(e.Node.Text).OfType<string>().OrderBy(group => group, AlphanumericComparer.Default).ToArray());
        }

        public virtual void OnGroupDoubleClicked(NodeEventArgs e)
        {
            // Only nodes whose children are already loaded are toggled, so a double-click never
            // starts or disturbs a pending browse.
            if (e.Node.State == NodeState.Browsed)
            {
                var node = e.Node as TreeGridViewNode;
                if (node == null)
                {
                    return;
                }

                if (node.State == ExpandedState.Expanded)
                {
                    node.Collapse();
                }
                else
                {
                    node.Expand();
                }
            }
        }

        public virtual void OnGroupSelected(NodeEventArgs e)
        {
            ExpandNodeAsync(e, () =>
            {
                // The group's parent node supplies the channel name, so a node with no parent
                // yields an empty list instead of a query.
                if (e?.Node?.Parent == null)
                {
                    return new IParameter[0];
                }

                // Parameters that are null or have no address are dropped, and the rest are
                // ordered by address.
                return m_GroupBrowser.BrowseGroup(e.Node.Parent.Text, e.Node.Text, DownloadParametersDefinition).Where(par => par?.Address != null).OrderBy(par => par.Address).ToArray();
            });
        }

        public virtual void OnParameterDoubleClick(ParameterEventArgs e)
        {
            if (ParameterDoubleClick != null)
            {
                ParameterDoubleClick(this, e);
            }
        }

        public virtual void OnParameterDrag(ParameterEventArgs e)
        {
            if (ParameterProvider != null)
            {
                // Swaps the dragged parameter for the provider's instance with the same address;
                // without a provider the original stays.
                e.Parameter = ParameterProvider.GetParameter(e.Parameter.Address);
            }
        }

        public virtual void OnParameterSelected(ParameterEventArgs e)
        {
            if (ParamterSelected != null)
            {
                ParamterSelected(this, e);
            }
        }

        public virtual void Refresh()
        {
            View.Clear();
            // Called with no channel, so the rebuilt tree lists every channel even if it was first
            // built for one channel.
            Initialize();
        }

        #region Private methods

        private void UnBrowseOnTimerTick()
        {
            m_ProgressTimer.Stop();
        }


        private void OnProgressTimerTick(object sender, EventArgs e)
        {
            // Steps the frame and wraps it: with 8 frames, frames 0 to 7 are selected, and after
            // frame 7 the index reaches 8 and is reset to 0.
            m_ProgressImage.SelectActiveFrame(FrameDimension.Time, m_ProgressTimerShiftIndex++);
            if (m_ProgressTimerShiftIndex == m_ProgressFrameCount)
            {
                m_ProgressTimerShiftIndex = 0;
            }

            if (m_QueueBrowsingOperations != null)
            {
                // Only queued nodes still in the Browsing state are repainted, so the animation
                // frame shows on every node that is loading.
                var items = m_QueueBrowsingOperations.Select(op => op.BrowsedNode).Where(node => node.State == NodeState.Browsing).ToList();
                foreach (var node in items)
                {
                    View.InvalidateNode(node);
                }
            }
        }

        private void OnAccessibilityChanged()
        {
            if (m_GroupBrowser.IsAccessible)
            {
                View.UnMask();
            }
            else
            {
                View.Mask();
            }
        }

        /// <summary>
        /// The m_disposed flag makes repeated calls do nothing; handlers are detached so no timer
        /// tick or worker event reaches the presenter after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (m_disposed)
            {
                return;
            }

            if (m_ProgressTimer != null)
            {
                m_ProgressTimer.Tick -= OnProgressTimerTick;
            }

            if (m_Worker != null)
            {
                m_Worker.DoWork -= DoWork;
                m_Worker.RunWorkerCompleted -= WorkerCompleted;
                m_Worker.ProgressChanged -= WorkerProgressChanged;
                m_Worker.Dispose();
                m_Worker = null;
            }

            m_disposed = true;
        }

        protected virtual void RefreshParameterHandler(ReadWriteEventArgs e)
        {
            IParameter par;
            // Requires ParameterProvider to be set; the current parameter for the event's address
            // is read again and redrawn.
            par = ParameterProvider.GetParameter(e.Address);
            View.RefreshParameter(par);
        }

        private void SetupWorker()
        {
            m_Worker = new BackgroundWorker();
            m_Worker.DoWork += DoWork;
            m_Worker.RunWorkerCompleted += WorkerCompleted;
            m_Worker.ProgressChanged += WorkerProgressChanged;
            m_Worker.WorkerSupportsCancellation = true;
            m_Worker.WorkerReportsProgress = true;
        }

        private void StartBrowsingTimer()
        {
            m_ProgressTimer.Start();
        }

        private void ExpandNodeAsync(NodeEventArgs a, Func<object[]> methodToRun)
        {
            // Once a cancel is requested, new selections are ignored until the cancelled run ends.
            if (m_Worker.CancellationPending)
            {
                return;
            }

            var node = a.Node;
            // Only NotBrowsed nodes are queued. A node that is Browsing or Browsed is never fetched
            // twice by repeated selection.
            if (node == null || node.State != NodeState.NotBrowsed)
            {
                return;
            }

            // Setting the state, enqueuing and the IsBusy check happen under one lock so DoWork
            // cannot empty the queue and exit between them.
            lock (_lockObject)
            {
                node.State = NodeState.Browsing;
                m_QueueBrowsingOperations.Enqueue(new BrowsingOperation(node, methodToRun));
                if (!m_Worker.IsBusy)
                {
                    // If the worker is busy, the running loop picks up the new operation, or
                    // WorkerCompleted restarts the worker if the loop had already ended.
                    m_Worker.RunWorkerAsync();
                    StartBrowsingTimer();
                }
            }
        }

        #endregion

        #region Handlers

        private void DoWork(object sender, DoWorkEventArgs e)
        {
            while (!m_Worker.CancellationPending)
            {
                BrowsingOperation operation;
                lock (_lockObject)
                {
                    if (!m_QueueBrowsingOperations.Any())
                    {
                        return;
                    }

                    // Peek, not Dequeue: the operation runs outside the lock so the UI can keep
                    // queuing while it runs.
                    operation = m_QueueBrowsingOperations.Peek();
                }

                try
                {
                    operation.Do();
                }
                catch (Exception)
                {
                }
                finally
                {
                    // Reported in finally, so the node is marked Browsed and expanded whether or
                    // not the operation threw.
                    m_Worker.ReportProgress(m_QueueBrowsingOperations.Count, operation);
                }

                lock (_lockObject)
                {
                    m_QueueBrowsingOperations.Dequeue();
                }
            }

            // Reached only when cancellation was requested: pending operations are dropped, and
            // e.Cancel makes RunWorkerCompleted report Cancelled.
            lock (_lockObject)
            {
                m_QueueBrowsingOperations.Clear();
                e.Cancel = true;
            }
        }

        private void WorkerProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // ProgressChanged is raised through the worker's synchronization context, which lets
            // the node and view be updated here.
            var browsingOperation = (BrowsingOperation)e.UserState;
            browsingOperation.BrowsedNode.State = NodeState.Browsed;
            browsingOperation.BrowsedNode.OnBrowsingFinished(browsingOperation.Results);
            browsingOperation.BrowsedNode.Expand();
            View.InvalidateNode(browsingOperation.BrowsedNode);
        }

        private void WorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Stops the progress animation; a restart below starts it again.
            UnBrowseOnTimerTick();

            if (e.Error != null)
            {
                m_LoggerManager.LogError(e.Error + ParameterControlsResources.ERROR_MESSAGE_WORKERPROGRESSCHANGED);
            }

            if (e.Cancelled)
            {
                View.Cursor = Cursors.Default;
                View.OnCanceled();
            }

            lock (_lockObject)
            {
                // Covers operations queued after DoWork found the queue empty but while IsBusy was
                // still true, which ExpandNodeAsync could not start.
                if (!e.Cancelled && m_QueueBrowsingOperations.Any())
                {
                    m_Worker.RunWorkerAsync();
                    StartBrowsingTimer();
                }
            }
        }

        #endregion
    }
}

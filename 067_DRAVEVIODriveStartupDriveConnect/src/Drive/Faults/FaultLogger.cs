using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.Faults
{
    ///<inheritdoc cref="IFaultLogger"/>
    internal class FaultLogger : IFaultLogger
    {
        private readonly IEntriesProvider mFaultEntriesProvider;

        private readonly IEntriesProvider mEventEntriesProvider;

        private readonly List<IFaultInfo> mList;

        private static readonly object mLockObj = new object();

        private readonly IDSLoggerManager mLoggerManager;

        private bool mHasOpenDownloads;

        /// <summary>
        /// The fault occurred event.
        /// </summary>
        public event EventHandler FaultOccured;

        /// <summary>
        /// The latest <see cref="IFaultInfo"/> this logger knows of.
        /// </summary>
        private IFaultInfo mLastFault;

        /// <summary>
        /// Initializes a new instance of the <see cref="FaultLogger"/> class.
        /// </summary>
        /// <param name="faultEntiresProvider">An entry provider used to retrive faults.</param>
        /// <param name="eventEntriesProvider">An entry provider used to retrive events.</param>
        /// <param name="loggerManager">An instance of logger manager, used for trace logging.</param>
        public FaultLogger(IEntriesProvider faultEntiresProvider, IEntriesProvider eventEntriesProvider, IDSLoggerManager loggerManager)
        {
            mList = new List<IFaultInfo>();
            mLoggerManager = loggerManager;
            mFaultEntriesProvider = faultEntiresProvider;
            mEventEntriesProvider = eventEntriesProvider;
        }

        #region IFaultLogger implementation

        /// <inheritdoc/>
        public int Count => mList.Count;

        /// <inheritdoc/>
        public IFaultInfo LastFault
        {
            get
            {
                if ((mList.Count) == 0)
                {
                    return null;
                }

                return mList[0];
            }
        }

        /// <inheritdoc/>
        public void Clear()
        {
            // With mLastFault set to null, the next download reads each provider's full history
            // again.
            mLastFault = null;
            mList.Clear();
            // Listeners are notified even when the list was already empty.
            OnFaultOccured();
        }

        /// <inheritdoc/>
        public void Download()
        {
            //This method can be called multiple times. It is important not to have multiple times the same items in the mList
            //To do this I lock the entire critical section
            //this method might get called from some timer or from some event, so it is possible to be called simultaniously from
            //two diferent threads, This breaks the code if the order of the operations is not right
            // a simple scenario:
            // somone clicks on the faults tab, deriving the onActivity, and the update is called till now no faults are read
            // the download is offently dooing something (for example reding a 100 faults and events)
            // when all faults a read the lock will be releaseds
            // now we have another action running a new update (this uses the old time a new fault might occure)

            // the second problem is the lock because the download is waiting for the dsservice to release the lock
            // at the smae time the dsservice might be waiting for an write an fault to our store
            // what we have now is an deadlock

            // to solve the first one I used an easy solution, 
            // I skip the 'second' download if another download is already in progress
            // i know this wont retrive the 'fast' faults maybe 'a lot faster' than the actaul opperation
            // but it is better because before there was a dead lock
            //you could use this solution as is and adapt the ui for this use case in your hmi
            // Set before any provider call, so a call that arrives while this download is
            // running returns at the early check below.
            lock (mList)
            {
                if (mHasOpenDownloads)
                {
                    return;
                }

                mHasOpenDownloads = true;
            }

            try
            {
                var faultsAndEvents = new List<IFaultInfo>();
                IFaultInfo mostRecentFault = null, mostRecentEvent = null;
                // The channel is used only for the log text, and a missing provider or channel
                // falls back to a placeholder.
                string channel = mFaultEntriesProvider?.Channel?.ToString();
                channel ??= "No channel";
                mLoggerManager.LogInformation("Begin Downloading Faults/Events - Channel " + channel);

                // The lock object is static, so provider reads from every FaultLogger instance are
                // serialized, not just those of this instance.
                lock (mLockObj)
                {
                    mostRecentFault = mFaultEntriesProvider.Current();
                    // Only read when the provider's newest entry is strictly newer than the last
                    // known one; an entry with the same time as mLastFault does not trigger a
                    // read.
                    if (mostRecentFault != null && (mLastFault == null || mLastFault.Time < mostRecentFault.Time))
                    {
                        // Both providers read from the same mLastFault time, which is the newest
                        // entry seen across faults and events together.
                        faultsAndEvents.AddRange(mFaultEntriesProvider.ReadEntries(mLastFault?.Time, -1));
                    }

                    mostRecentEvent = mEventEntriesProvider.Current();
                    if (mostRecentEvent != null && (mLastFault == null || mLastFault.Time < mostRecentEvent.Time))
                    {
                        faultsAndEvents.AddRange(mEventEntriesProvider.ReadEntries(mLastFault?.Time, -1));
                    }
                }

                if (faultsAndEvents == null || faultsAndEvents.Count == 0)
                {
                    mLoggerManager.LogInformation("Faults downloaded empty Channel:" + channel);
                    return;
                }

                // We need to reverse the result as the fault logger
                // gives results in last-first order
                faultsAndEvents = faultsAndEvents.OrderByDescending(fi => fi.Time).ToList();
                foreach (var faultInfo in faultsAndEvents)
                {
                    // The format arguments are swapped relative to their placeholders: {1} is the
                    // entry and {0} is the channel.
                    mLoggerManager.LogInformation(string.Format("Downloaded fault :'{1}', Channel : ' {0}'", channel, faultInfo));
                }

                mLoggerManager.LogInformation(string.Format("Downloaded {0} faults and events Channel : ' {1}'", faultsAndEvents.Count, channel));
                // After the descending sort, index 0 is the newest entry, and it becomes the lower
                // time bound for the next download.
                mLastFault = faultsAndEvents[0];
                // Inserting at the front keeps the whole list newest first, because every new
                // entry is newer than mLastFault. For example, with a stored list of [t5, t3] and
                // new entries [t9, t7], the list becomes [t9, t7, t5, t3].
                mList.InsertRange(0, faultsAndEvents);
            }
            finally
            {
                // Reset in finally so that an exception from a provider or the logger does not
                // block every later download.
                lock (mList)
                {
                    mHasOpenDownloads = false;
                }
            }

            // Reached only when entries were added; the empty-result return inside the try skips
            // the notification.
            OnFaultOccured();
        }

        /// <inheritdoc/>
        public IEnumerator<IFaultInfo> GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        /// <inheritdoc/>
        public IFaultInfo this[int index] => mList[index];

        #endregion

        private void OnFaultOccured()
        {
            FaultOccured?.Invoke(this, EventArgs.Empty);
        }
    }
}

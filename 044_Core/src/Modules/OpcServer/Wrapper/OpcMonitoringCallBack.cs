using System;
using System.Collections.Generic;
using OpcRcw.Comn;
using OpcRcw.Da;
using Core.Lib.Interface;
using Core.Lib.BaseClass;


namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// Callback used for polling of OPC items by a monitoring module.
    /// </summary>
    internal class OpcMonitoringCallBack : IOPCDataCallback, IDisposable
    {
        #region Fields

        /// <summary>
        /// Store for the callback connection.
        /// </summary>
        public IConnectionPoint callBackConnection;

        /// <summary>
        /// flag showing whether the monitoring OPC group has been initialised
        /// </summary>
        public bool monitorGroupInitialised = false;

        /// <summary>
        /// Flag for monitoring whether sample data have been received.
        /// </summary>
        public bool monitoringSamplesAvailable = false;

        /// <summary>
        /// The opc subscribegroup
        /// </summary>
        public IOPCItemMgt OPC_subscribeGroup;

        /// <summary>
        /// The opc subscribe group ID
        /// </summary>
        public int OPC_subscribeGroupID = 0;

        /// <summary>
        /// The pwd cookie
        /// </summary>
        public int pwdCookie = 0;

        /// <summary>
        /// Readonly array containing the server handles of items in a monitoring group.
        /// </summary>
        public int[] serverHandles;

        /// <summary>
        /// Maps the client handles of items in a monitoring action to their sample index.
        /// </summary>
        private readonly Dictionary<int, int> clientServerHandleToIndex;

        /// <summary>
        /// Lock object.
        /// </summary>
        private readonly object lockObject;

        /// <summary>
        /// List storing monitoring samples of type MonitoringSamplesContainer.
        /// </summary>
        private MonitorSampleList monitorSampleList;

        /// <summary>
        /// Number of watched monitoringSignals in the monitoring action.
        /// </summary>
        private uint monitoringSignals;

        /// <summary>
        /// Container for monitoring samples.
        /// </summary>
        private MonitoringSamplesContainer samplesContainer;

        /// <summary>
        /// Flag to detect redundant calls when disposing.
        /// </summary>
        private bool disposed = false;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="OpcMonitoringCallBack" /> class.
        /// </summary>
        public OpcMonitoringCallBack()
        {
            clientServerHandleToIndex = new Dictionary<int, int>();
            lockObject = new object(); // dummy object for locking purposes
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the register.
        /// </summary>
        /// <value>The register.</value>
        public IOpcItemsRegister Register { set; get; }

        /// <summary>
        /// Gets the signals.
        /// </summary>
        /// <value>
        /// The signals.
        /// </value>
        public uint Signals => monitoringSignals;

        #endregion Properties

        #region Methods

        #region Public Methods

        /// <summary>
        /// Adds a server handle to the dictionary.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public bool AddHandleIndex(int handle, int index)
        {
            try
            {
                // Add throws on a duplicate key, so a handle that is already mapped makes this
                // return false and keeps the existing index.
                clientServerHandleToIndex.Add(handle, index);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Clears the handle indexes dictionary.
        /// </summary>
        public void ClearHandleIndexes()
        {
            clientServerHandleToIndex.Clear();
            // Handles and the register are reset together, so a new item set starts with neither.
            Register = null;
        }

        /// <summary>
        /// Clears the <c>monitorSampleList</c>.
        /// </summary>
        public void ClearSamplesetList()
        {
            monitorSampleList.Clear();
            // A fresh container is sized from monitoringSignals, so InitContainer must have been
            // called before this.
            samplesContainer = new MonitoringSamplesContainer(monitoringSignals);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Retrieves the <c>MonitoringSamplesContainer</c> of monitoring samples.
        /// </summary>
        /// <param name="samples">The samples.</param>
        /// <returns>
        /// True if data are available; otherwise, False.
        /// </returns>
        public bool GetMonitoringSamples(ref MonitorSampleList samples)
        {
            var _result = false;
            lock (lockObject)
            {
                // The flag is read, the list swapped and the flag reset under one lock, so a
                // sample set added by OnDataChange lands either in the returned list or in the
                // next one, never in neither.
                _result = monitoringSamplesAvailable;
                if (samples != null)
                {
                    // Whatever the caller passes in is emptied before being replaced, so its
                    // earlier contents must not be needed after this call.
                    samples.Clear();
                }
                samples = monitorSampleList;
                // The caller now owns the returned list; a new empty one takes its place for later
                // notifications.
                monitorSampleList = new MonitorSampleList();
                monitoringSamplesAvailable = false;
            }
            return _result;
        }

        /// <summary>
        /// Initializes monitoring containters
        /// </summary>
        /// <param name="signals">The number of monitoring signals used in command</param>
        public void InitContainer(uint signals)
        {
            serverHandles = new int[signals];
            monitorSampleList = new MonitorSampleList();
            monitoringSignals = signals;
            samplesContainer = new MonitoringSamplesContainer(monitoringSignals);
        }

        /// <summary>
        /// Method prototype only.
        /// </summary>
        /// <param name="dwTransid">The dw transid.</param>
        /// <param name="hGroup">The h group.</param>
        public virtual void OnCancelComplete(int dwTransid, int hGroup)
        {
        }

        /// <summary>
        /// Called when [data change].
        /// </summary>
        /// <param name="dwTransid">The dw transid.</param>
        /// <param name="hGroup">The h group.</param>
        /// <param name="hrMasterquality">The HR masterquality.</param>
        /// <param name="hrMastererror">The HR mastererror.</param>
        /// <param name="dwCount">The dw count.</param>
        /// <param name="phClientItems">The ph client items.</param>
        /// <param name="pvValues">The pv values.</param>
        /// <param name="pwQualities">The pw qualities.</param>
        /// <param name="pftTimeStamps">The pft time stamps.</param>
        /// <param name="pErrors">The p errors.</param>
        public virtual void OnDataChange(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror,
            int dwCount, int[] phClientItems, object[] pvValues, short[] pwQualities, FILETIME[] pftTimeStamps,
            int[] pErrors)
        {
            int _clientHandle = 0;

            int itemIndex;
            long datatime;

            // An empty notification queues nothing and leaves monitoringSamplesAvailable
            // unchanged.
            if (dwCount <= 0)
                return;

            // clear the samplesContainer
            for (var i = 0; i < samplesContainer.SampleSet.Length; i++) samplesContainer.SampleSet[i].NoData = true;

            // The flag is set here, outside the lock, before the loop has filled the container.
            monitoringSamplesAvailable = true;

            int valueIndex = 0;

            for (var i = 0; i < dwCount; i++)
            {
                _clientHandle = phClientItems[i];
                // The indexer throws KeyNotFoundException for a client handle that was never
                // registered with AddHandleIndex.
                itemIndex = clientServerHandleToIndex[_clientHandle];

                // A negative HRESULT marks a failed item; such an item only clears its own slot
                // and does not advance valueIndex.
                if (pErrors[i] >= 0)
                {
                    // Values and timestamps are read at i, like handles and errors, since all
                    // arrays are parallel per item.
                    if ((pvValues[i] is double) && (pftTimeStamps[i].dwHighDateTime >= 0))
                    {
                        samplesContainer.SampleSet[itemIndex].NoData = false;
                        samplesContainer.SampleSet[itemIndex].Sample = (double)pvValues[i];
                        var _tstamp = pftTimeStamps[i];
                        // The low word goes through uint first so that its sign bit does not
                        // spread into the high half when widened; for example low -1 gives
                        // 0xFFFFFFFF rather than all ones.
                        uint _low = (uint)_tstamp.dwLowDateTime;
                        // High word 1 and low word 5 give 0x0000000100000005, the raw FILETIME
                        // count of 100 ns ticks.
                        datatime = ((long)_tstamp.dwHighDateTime << 32) | _low;
                        samplesContainer.SampleSet[itemIndex].TimeStamps = datatime;
                    }
                    else
                    {
                        samplesContainer.SampleSet[itemIndex].NoData = true;
                        samplesContainer.SampleSet[itemIndex].Sample = 0d;
                        samplesContainer.SampleSet[itemIndex].TimeStamps = 0;
                    }
                    // DataAvailable is set for every successful item, even when the value was not
                    // a double.
                    samplesContainer.DataAvailable = true;
                    valueIndex++;
                }
                else
                    samplesContainer.SampleSet[itemIndex].NoData = true;
            }

            lock (lockObject)
            {
                // The filled container is handed over to the list and a new one is made at once,
                // so no later notification writes into a queued sample set.
                monitorSampleList.AddItem(samplesContainer);
                samplesContainer = new MonitoringSamplesContainer(monitoringSignals);
            }
        }

        /// <summary>
        /// Method prototype only.
        /// </summary>
        /// <param name="dwTransid">The dw transid.</param>
        /// <param name="hGroup">The h group.</param>
        /// <param name="hrMasterquality">The HR masterquality.</param>
        /// <param name="hrMastererror">The HR mastererror.</param>
        /// <param name="dwCount">The dw count.</param>
        /// <param name="phClientItems">The ph client items.</param>
        /// <param name="pvValues">The pv values.</param>
        /// <param name="pwQualities">The pw qualities.</param>
        /// <param name="pftTimeStamps">The pft time stamps.</param>
        /// <param name="pErrors">The p errors.</param>
        public virtual void OnReadComplete(int dwTransid, int hGroup, int hrMasterquality, int hrMastererror,
            int dwCount, int[] phClientItems, object[] pvValues, short[] pwQualities, FILETIME[] pftTimeStamps,
            int[] pErrors)
        {
        }

        /// <summary>
        /// Method prototype only.
        /// </summary>
        /// <param name="dwTransid">The dw transid.</param>
        /// <param name="hGroup">The h group.</param>
        /// <param name="hrMastererr">The HR mastererr.</param>
        /// <param name="dwCount">The dw count.</param>
        /// <param name="pClienthandles">The p clienthandles.</param>
        /// <param name="pErrors">The p errors.</param>
        public virtual void OnWriteComplete(int dwTransid, int hGroup, int hrMastererr, int dwCount, int[] pClienthandles,
            int[] pErrors)
        {
        }

        #endregion Public Methods

        #region Protected Methods

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged
        /// resources.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (!disposed)
            {
                if (disposing)
                {
                    Register = null;

                    // set the container object to null to release soaked up memory.
                    if (samplesContainer != null)
                    {
                        // Only the working container is disposed here; sample sets already queued
                        // in monitorSampleList are left alone.
                        samplesContainer.Dispose();
                        samplesContainer = null;
                    }
                }

                // Note disposing has been done.
                disposed = true;
            }
        }

        #endregion Protected Methods

        #endregion Methods
    }
}

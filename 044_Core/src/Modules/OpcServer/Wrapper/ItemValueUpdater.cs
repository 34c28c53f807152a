using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Modules.OpcServer.Wrapper.OpcAddresses;
using Core.Utils;
using System;
using System.Collections.Generic;
using System.Threading;

// ReSharper disable LocalizableElement

namespace Core.Modules.OpcServer.Wrapper
{
    /// <summary>
    /// tato třída obstarává periodické načítání aktuálních hodnot z OPC serveru
    /// všechny tyto hodnoty se uchovávají v tomto objektu
    /// </summary>
    public class ItemValueUpdater
    {
        /// <summary>
        /// Pole s adresami prametrů OPC
        /// </summary>
        private readonly List<String> mListRemeberedAddr = new List<string>();
        /// <summary>
        /// Logovaní chyb v rámci čtení Read() hodnot parametrů
        /// </summary>        
        private readonly ICustomLogger _log;
        /// <summary>
        /// Pole parametrů OPC
        /// </summary>
        private readonly Dictionary<string, PolledItem> _items = new Dictionary<string, PolledItem>();
        /// <summary>
        /// Blokovací mechanizózmus 
        /// </summary>
        private readonly object requestSection = new object();
        /// <summary>
        /// Vlákno pro periodické čtení hodnot parametrů
        /// </summary>
        // ReSharper disable InconsistentNaming
        private Thread _thUpdater;
        // ReSharper restore InconsistentNaming
        /// <summary>
        /// Synchronizace odebírání položek
        /// </summary>
        private readonly object lockDelete = new object();
        /// <summary>
        /// Server pro čtení hodnot parametrů
        /// </summary>
        private readonly IServer _server;
        /// <summary>
        /// Zlomeno cyklu čtení parametrů
        /// </summary>
        private bool running;
        /// <summary>
        /// Pozastavení cyklu čtení parametrů
        /// </summary>
        private bool suspended;
        /// <summary>
        /// Bluetooth drive selected
        /// </summary>
        private bool isBluetoothDrive;
        /// <summary>
        /// Suspended state interface
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private bool isSuspended_;
        /// <summary>
        /// Temporary suspended updater to override communication thread
        /// </summary>
        // ReSharper disable once InconsistentNaming
        private bool pausePolling;


        #region ItemValueUpdater()

        /// <summary>
        /// Konstuktor vytváří novou instanci ItemValueUpdater()
        /// </summary>
        /// <param name="server"> Server pro čtení OPC ItemValues (IServer) </param>
        /// <param name="log"> Loggovacý interface (ICustomLogger) </param>
        public ItemValueUpdater(IServer server, ICustomLogger log)
        {
            _log = log;
            _server = server;
            PausePolling = false;

            _thUpdater = new Thread(Updater)
            {
                Name = @"ValueUpdater",
                IsBackground = true
            };

            running = false;
            // The updater starts out reported as suspended, but the suspended flag itself is
            // false. Once Start is called, the first pass sets IsSuspended to false.
            IsSuspended = true;
        }
        #endregion ItemValueUpdater()

        #region IsBluetoothDrive

        /// <summary>
        /// Is bluetooth drive selected
        /// </summary>
        public bool IsBluetoothDrive
        {
            get { return isBluetoothDrive; }
            set { isBluetoothDrive = value; }
        }

        #endregion IsBluetoothDrive

        #region IsSuspended

        /// <summary>
        /// Is item updater suspended            
        /// </summary>
        public bool IsSuspended
        {
            get { return isSuspended_; }
            private set { isSuspended_ = value; }
        }

        #endregion IsSuspended

        #region PausePolling

        /// <summary>
        /// Is item updater filling down polling thread
        /// </summary>
        public bool PausePolling
        {
            get { return pausePolling; }
            set { pausePolling = value; }
        }

        #endregion PausePolling

        #region Add()

        /// <summary>
        /// Přidá nový OPC parametr do pole načítaných
        /// </summary>
        /// <param name="item"></param>
        public void Add(IDataItem item)
        {
            if (item == null || string.IsNullOrEmpty(item.OpcAddress)) return;

            var lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(requestSection, ref lockTaken);

                lock (lockDelete)
                {
                    if (_items.ContainsKey(item.OpcAddress))
                    {
                        // An existing entry is replaced only when a different IDataItem instance is
                        // given. Adding the same instance again keeps its PolledItem, together with
                        // whatever state it holds.
                        if (!ReferenceEquals(item, _items[item.OpcAddress]?.Item))
                            _items[item.OpcAddress] = new PolledItem(item);
                    }
                    else
                        _items[item.OpcAddress] = new PolledItem(item);

                    // Adding an address again takes it out of the pending-removal queue. Without this,
                    // a queued Remove issued earlier would delete the newly added item.
                    lock (mListRemeberedAddr)
                    {
                        if (mListRemeberedAddr.Contains(item.OpcAddress))
                            mListRemeberedAddr.Remove(item.OpcAddress);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Debug("ItemValueUpdater.AddDataItem(" + item.OpcAddress + "): " + ex);
            }
            finally
            {
                if (lockTaken) System.Threading.Monitor.Exit(requestSection);
            }

        }

        #endregion Add()

        #region Remove()

        /// <summary>
        /// Removes item from OPC server
        /// </summary>
        /// <param name="item"> IDataItem </param>
        public void Remove(IDataItem item)
        {
            if(item == null || string.IsNullOrEmpty(item.OpcAddress)) return;

            // Waits at most 20 ms for the delete lock. If the lock is busy, the address is queued
            // in mListRemeberedAddr, and RemoveQueuedItems drops it on the updater's next pass. So
            // the item can still be polled for up to one more cycle.
            if (System.Threading.Monitor.TryEnter(lockDelete, 20))
                try
                {
                    _items.Remove(item.OpcAddress);
                }
                catch (Exception ex)
                {
                    _log.Debug("ItemValueUpdater.RemoveDataItem(" + item.OpcAddress + "): " + ex.Message);
                }
                finally
                {
                    System.Threading.Monitor.Exit(lockDelete);
                }
            else
                lock (mListRemeberedAddr) mListRemeberedAddr.Add(item.OpcAddress);
        }

        #endregion Remove()

        #region RemoveAllItems()

        /// <summary>
        /// Removes all items from updater list.
        /// </summary>
        public void RemoveAllItems()
        {
            // The return inside try means the queueing loop below runs only when the lock could
            // not be taken within 20 ms. In that case every current key is queued, to be removed
            // on the next pass.
            if (System.Threading.Monitor.TryEnter(lockDelete, 20))
                try
                {
                    _items.Clear();
                    return;
                }
                catch (Exception ex)
                {
                    _log.Debug("ItemValueUpdater.RemoveAllItems(): " + ex.Message);
                    return;
                }
                finally
                {
                    System.Threading.Monitor.Exit(lockDelete);
                }

            lock (lockDelete)
            lock (mListRemeberedAddr)
            foreach (var item in _items)
            {
                try
                {
                    mListRemeberedAddr.Add(item.Key);
                }
                catch (Exception ex)
                {
                    _log.Debug("ItemValueUpdater.RemoveAllItems(" + item.Key + "): " + ex);
                }
            }
        }

        #endregion RemoveAllItems()        

        #region SetPolling()
        /// <summary>
        /// Set all items on drive polled
        /// </summary>
        protected internal void SetPolling(int channel, int driveNode, bool isPolled)
        {
            var driveAddress = OpcAddressParser.ToDriveAddress(channel, driveNode);
            // Iterates _items.Keys while holding lockDelete. Setting a value
            // for an existing key does not change the key set.
            lock (lockDelete)
            foreach (var opcAddress in _items.Keys)
            {
                try
                {
                    // Only standardised address
                    if (string.IsNullOrEmpty(opcAddress)) continue;
                    // Matches by prefix against the drive address from
                    // OpcAddressParser.ToDriveAddress, ignoring case. Addresses that do not begin
                    // with that drive prefix are left untouched.
                    if (!opcAddress.StartsWith(driveAddress, StringComparison.OrdinalIgnoreCase)) continue;
                    if (!_items.ContainsKey(opcAddress)) continue;
                    _items[opcAddress].IsPolled = isPolled;
                }
                catch (Exception ex)
                {
                    _log.Debug("ItemValueUpdater.SetPolliing(" + opcAddress + "): " + ex);
                }
            }
        }

        public void ResumePollingItems(int channel, int driveNode)
        {
            SetPolling(channel, driveNode, true);
        }

        public void StopPollingItems(int channel, int driveNode)
        {
            SetPolling(channel, driveNode, false);
        }
        #endregion PollItems()

        #region Start()

        /// <summary>
        /// Spuští thread pro čtení
        /// </summary>
        /// <param name="start_delays_ms"></param>    
        public void Start(int start_delays_ms = 10)
        {
            //Jestliže už běží pak se nic nestane, jinak se cyklus spustí
            if (running) return;

            _log.Debug("ItemValueUpdater : Start() - not running");
            // running is set before the sleep and the thread start, so a second call to Start
            // returns early. Calling Start again after Stop creates a new thread object.
            running = true;
            Thread.Sleep(start_delays_ms);
            if ((_thUpdater.ThreadState & (ThreadState.Unstarted | ThreadState.AbortRequested)) != ThreadState.Unstarted)
                _thUpdater = new Thread(Updater) { Name = @"ValueUpdater", IsBackground = true };
            _thUpdater.Start();
        }

        /// <summary>
        /// Vraci hodnotu state threadu.
        /// </summary>
        /// <returns></returns>
        public ThreadState? ReturnCurentPollingState()
        {
            return _thUpdater?.ThreadState;
        }

        #endregion Start()

        #region Stop()

        /// <summary>
        /// Zastaví čtení hodnot
        /// </summary>
        public void Stop()
        {
            running = false;

            //jestliže existuje pak se ukonči
            if (_thUpdater != null)
            {
                _log.Debug("ItemValueUpdater.Stop() - Updater not available");
                // Stops the thread by aborting it. The ThreadAbortException catches in
                // UpdateValues and RefreshValues only keep it from being logged as an error.
                _thUpdater.Abort();
            }
        }

        #endregion Stop()

        #region Suspend()

        /// <summary>
        /// Zastaví nebo opětovně spustí čtení hodnot
        /// </summary>
        /// <param name="suspend"> Suspension flag </param>
        public void Suspend(bool suspend)
        {
            // Takes effect only at the top of the next loop pass. A read already in progress still
            // completes.
            suspended = suspend;
        }
        #endregion Suspend()                

        #region Metody pro Updater threat

        #region DividePollingItems()

        /// <summary>
        /// Roztřídí položky na cachované a opakované
        /// </summary>
        /// <param name="items"></param>
        /// <param name="alwaysPolledCached"></param>
        /// <param name="alwaysPolled"></param>
        /// <param name="allPropsNotPolled"></param>
        /// <param name="allPropsPolled"></param>
        /// <param name="itemTypeList"></param>
        /// <returns></returns>
        protected internal bool DividePollingItems(List<PolledItem> items,
            ref List<string> alwaysPolledCached,
            ref List<string> alwaysPolled,
            ref List<string> allPropsNotPolled,
            ref List<ItemType> itemTypeList,
            ref List<string> allPropsPolled)
        {
            // Holds requestSection for the whole classification, so Add blocks until
            // classification finishes. The five output lists are cleared first because the same
            // list instances are reused on every pass.
            lock (requestSection)
            {
                alwaysPolledCached.Clear();
                alwaysPolled.Clear();
                allPropsNotPolled.Clear();
                itemTypeList.Clear();
                allPropsPolled.Clear();

                try
                {
                    foreach (var polledItem in items)
                    {
                        // The checks run in a fixed order: the polled flag, then caching, then
                        // priority, then connection. Cached and high-priority items therefore
                        // bypass the connection and login check.
                        if (!polledItem.IsPolled)
                        {
                            continue;
                        }

                        if (polledItem.IsCached)
                        {
                            alwaysPolledCached.Add(polledItem.Item.OpcAddress);
                            continue;
                        }

                        if (polledItem.Priority == ItemPollingPriority.AllwaysPolled)
                        {
                            alwaysPolled.Add(polledItem.Item.OpcAddress);
                            continue;
                        }

                        // Normal-priority items are read only while their drive is connected. When
                        // the drive is not a Bluetooth drive, the user must also be authenticated
                        // on it. An address that does not parse is skipped silently. The cast
                        // assumes the server also implements IAuthenticatedServer whenever
                        // IsBluetoothDrive is false.
                        if (!OpcAddressParser.TryParse(polledItem.Item.OpcAddress, out int driveChannel, out int driveNode) ||
                            !_server.IsConnected(driveChannel, driveNode) ||
                            !IsBluetoothDrive && !((IAuthenticatedServer) _server).IsUserAuthenticated(driveChannel, driveNode))
                        {
                            continue;
                        }

                        if (polledItem.CheckAllProperties)
                        {
                            allPropsPolled.Add(polledItem.Item.OpcAddress);
                        }
                        else
                        {
                            allPropsNotPolled.Add(polledItem.Item.OpcAddress);
                            // itemTypeList is filled in step with allPropsNotPolled, so index i in
                            // one list matches index i in the other. ReadValues relies on this
                            // pairing, so both lists must always be appended together.
                            itemTypeList.Add(polledItem.Item.ItemType);
                        }
                    }
                    return true;
                }
                catch (Exception exc)
                {
                    _log.Debug(@"ItemValueUpdater.Updater: " + exc);
                    Thread.Sleep(10);
                    return false;
                }
            }
        }
        #endregion DividePollingItems()

        #region RefreshValues()

        /// <summary>
        /// Refresh full property values of polled items
        /// </summary>
        /// <param name="opcAddresses"></param>
        protected internal void RefreshValues(string[] opcAddresses)
        {
            if (opcAddresses == null) return;

            // iteration over all OPC addresses
            for (var i = 0; i < opcAddresses.Length; i++)
            {
                var opcAddress = opcAddresses[i];
                if (string.IsNullOrEmpty(opcAddress)) continue;

                try
                {
                    var pc = (PolledItemPropertyValues)_server.GetPolledItemPropertyValues(opcAddress);
                    if (pc == null) continue;
                    PolledItem item;
                    lock (lockDelete)
                    {
                        if (!_items.ContainsKey(opcAddress)) continue;
                        item = _items[opcAddress];
                    }
                    // The server refresh is skipped when the property values read from the server
                    // already match the item. It runs only on a real difference.
                    if(pc.AreValuesSame(item.Item)) continue;

                    // The refresh runs under lockDelete, so Remove and RemoveAllItems cannot take
                    // the lock during it and fall back to queueing.
                    lock (lockDelete) { _server.RefreshDataItem(item.Item); }
                }
                catch (ThreadAbortException)
                {
                    // Ignore normal shutdown
                }
                catch (Exception exc)
                {
                    _log.Debug(exc.ToString());
                }
            } // for
        }

        #endregion RefreshValues()

        #region SynchronizingObject()

        protected internal void RemoveQueuedItems()
        {
            try
            {
                 lock (lockDelete)
                {
                    lock (mListRemeberedAddr)
                    if (mListRemeberedAddr.Count > 0)
                    {
                        foreach (var opcAddress in mListRemeberedAddr)
                        {
                            try
                            {
                                if (_items.ContainsKey(opcAddress))
                                {
                                    _items.Remove(opcAddress);
                                }
                            }
                            catch
                            {
                                _log.Debug("ItemValueUpdater.Updater: remove from list: " + opcAddress);
                            }
                        }
                        // Clearing happens after the foreach, not inside it, so the list is never
                        // changed while it is being enumerated.
                        mListRemeberedAddr.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Debug("ItemValueUpdater.Updater: remove from list - exception: " + ex.ToString());
            }
                
        }

        #endregion SynchronizingObject()

        #region UpdateValues()

        /// <summary>
        /// Prideli nove hodnoty OPC promennym
        /// </summary>
        /// <param name="opcAddresses">Adresy polozek </param>        
        /// <param name="values">Vsrstva hodnot</param>
        /// <param name="useForce">pouziva silu</param>
        protected internal void UpdateValues(string[] opcAddresses, object[] values, bool useForce)
        {
            if (opcAddresses == null) return;
            if (values == null) return;

            // Only as many pairs are processed as the shorter of the two arrays holds. For
            // example, 5 addresses with 3 values update only the first 3 addresses.
            var itemCount = Math.Min(opcAddresses.Length, values.Length);
            
            // iterate over all OPC addresses
            for (var i = 0; i < itemCount; i++)
            {
                // set OPC address and value
                var opcAddress = opcAddresses[i];
                var value = values[i];

                try
                {
                    lock (lockDelete)
                    {
                        if (!_items.ContainsKey(opcAddress))
                            continue;
                        var item = _items[opcAddress];

                        //jestliže je nejaky flag pak se na hodnotu vykyslničí
                        if (useForce && item.IsForceUpdate)
                        {
                            item.ForceUpdateValue(value);
                            continue;
                        }
                        //jinak se updatuje 
                        item.UpdateItem(value);
                    }
                }
                catch (ThreadAbortException)
                {
                    // Ignore normal shutdown
                }
                catch (Exception exc)
                {
                    _log.Debug(exc.ToString());
                }
            } // for
        }
        #endregion UpdateValues()

        /// <summary>
        /// vraci kopii listu polozek v _items v rámci jednoho synchroninzu momentu.
        /// </summary>
        /// <returns></returns>
        private List<PolledItem> ReturnCopyOfItemsList()
        {
            try
            {
                // Both locks are taken, requestSection and then lockDelete, so the snapshot is
                // isolated from Add and from Remove. The list is a copy, so later additions and
                // removals do not disturb an iteration already in progress. Returns null on
                // failure, and the loop then waits one interval.
                lock (requestSection)
                {
                    lock (lockDelete)
                    {
                          return new List<PolledItem>(_items.Values);
                    }
                }
            }
            catch (Exception ex)
            {
                _log.Error($"exception in Core/Modules/OpcServer/ValueUpdater/ReturnCopyOfItemList() {ex}");
                return null;
            }
        }

        /// <summary>
        /// fce vola metody pro aktualizace ParametrsyEditor okna a seznamu chybarních hodnot
        /// </summary>
        private void Updater()
        {
            List<string> alwaysPolledCached = new List<String>();
            List<string> alwaysPolled = new List<String>();
            List<string> allPropsNotPolled = new List<String>();
            List<ItemType> itemTypeList = new List<ItemType>();
            List<string> allPropsPolled = new List<String>();

            // Runs on the background thread. Each pass drops queued removals, takes a snapshot of
            // the items, sorts it, reads the cached and high-priority groups, and only then checks
            // PausePolling. So a pause still lets those two groups run every interval. Removal,
            // snapshot and classification are done again from scratch on every pass.
            while (running)
            {
                if (suspended)
                {
                    // While suspended, the loop polls the flag once per polling interval. So
                    // resuming can take up to one interval.
                    IsSuspended = true;

                    Thread.Sleep(InstanceContainer.PollingInterval);
                    continue;
                }

                IsSuspended = false;

                RemoveQueuedItems();

                var itemList = ReturnCopyOfItemsList();

                //Pokud se kopii seznamu nepodarilo ziskat, pak se ceka jednu periodu
                if (itemList == null)
                {
                    _log.Debug("ItemValueUpdater.Updater() - item list not available");
                    Thread.Sleep(InstanceContainer.PollingInterval);
                    continue;
                }

                // When classification fails it has already slept 10 ms inside DividePollingItems.
                // This continue then retries at once, without waiting the full polling interval.
                if (!DividePollingItems(itemList, ref alwaysPolledCached, ref alwaysPolled, ref allPropsNotPolled, ref itemTypeList, ref allPropsPolled))
                    continue;

                // At first set pooled items
                if (alwaysPolledCached.Count > 0)
                {
                    var alwaysPolledCachedAddrs =
                        alwaysPolledCached.ToArray();
                    UpdateValues(alwaysPolledCachedAddrs, _server.ReadValues(alwaysPolledCachedAddrs, true), true);
                }

                if (alwaysPolled.Count > 0)
                {
                    var alwaysPolledAddrs =
                        alwaysPolled.ToArray();
                    UpdateValues(alwaysPolledAddrs, _server.ReadValues(alwaysPolledAddrs, false), true);
                }

                // When polling is paused, the normal reads and full-property refreshes are
                // skipped, but the interval sleep still runs.
                if (PausePolling)
                {
                    _log.Debug("ItemValueUpdater.Updater() - polling paused");
                    Thread.Sleep(InstanceContainer.PollingInterval);
                    continue;
                }

                if (allPropsNotPolled.Count > 0)
                {
                    var allPropsNotPolledAddrs =
                        allPropsNotPolled.ToArray();
                    var itemTypes = itemTypeList.ToArray();
                    UpdateValues(allPropsNotPolledAddrs,
                        _server.ReadValues(allPropsNotPolledAddrs, itemTypes), false);
                }

                if (allPropsPolled.Count > 0)
                {
                    var allPropsPolledAddrs =
                        allPropsPolled.ToArray();
                    RefreshValues(allPropsPolledAddrs);
                }

                Thread.Sleep(InstanceContainer.PollingInterval);

            } //while running

            _log.Debug("ItemValueUpdater.Updater() - stopped");
        } //Updater()

        #endregion Metody pro Updater thread
    }
}

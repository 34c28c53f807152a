/*
 * Gives callers sole use of a numbered resource and pairs it with a channel number. TakeOrWait
 * either records a holder entry with a channel, or blocks on the current holder's event and
 * retries. Release drops the entry and wakes the waiters, and Reset wakes and drops every entry. A
 * channel is the lowest number not mapped to a resource and not in the serial-port list, which all
 * instances share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Core.Lib.UnicosLoader.Managers
{
    public class ResourceCounter : IResourceCounter
    {
        #region Sttaic Constructors

        static ResourceCounter()
        {
            SerialPortChannelTaken = new List<int>();
        }

        #endregion

        #region Member Variables.

        #region Private

        /// <summary>
        /// Static and shared by every instance, so its numbers are skipped in each instance's
        /// channel choice.
        /// </summary>
        private static readonly List<int> SerialPortChannelTaken;

        /// <summary>
        /// Maps resource number to channel number. Release removes the entry but Reset does not, so
        /// a resource taken again after Reset keeps its old channel.
        /// </summary>
        private Dictionary<int, int> _availChannel;
        /// <summary>
        /// Holds one entry per resource that is currently held, and is the lock object for changes
        /// to both collections.
        /// </summary>
        private List<ResourceCounterInstallment> _availResource;

        #endregion

        #endregion

        #region Constructors

        public ResourceCounter()
        {
            _availChannel = new Dictionary<int, int>();
            _availResource = new List<ResourceCounterInstallment>();
        }

        #endregion

        #region Methods

        #region Public

        public static IEnumerable<int> GetSerialPortChannelTaken()
        {
            return SerialPortChannelTaken.ToList();
        }

        public static void SetSerialPortChannelTaken(int channelNumber)
        {
            SerialPortChannelTaken.Add(channelNumber);
        }

        /// <summary>
        /// Returns how many resources are still held after this one is dropped, and throws
        /// ArgumentException if the resource is not held.
        /// </summary>
        public int Release(int resourceNumber)
        {
            ResourceCounterInstallment stackElement;
            int count;

            lock (_availResource)
            {
                stackElement = _availResource.FirstOrDefault((x) => x.ResourceNumber == resourceNumber);

                if (stackElement == null)
                {
                    throw new ArgumentException("Trying to release an non-existing resource number.",
                        nameof(resourceNumber));
                }

                Console.WriteLine("{0}: {1}-{2} - {3}", "Release", stackElement.ResourceNumber,
                    stackElement.ChannelNumber, Thread.CurrentThread.ManagedThreadId);

                _availResource.Remove(stackElement);
                _availChannel.Remove(stackElement.ResourceNumber);

                count = _availResource.Count;
            }

            // Set after the lock is released. Threads blocked in TakeOrWait on this entry wake and
            // retry, and the first to get the lock takes the resource.
            stackElement.SignalEvent.Set();

            return count;
        }

        public void Reset()
        {
            List<ResourceCounterInstallment> list = null;

            var lockTaken = false;
            try
            {
                // The locked object is kept in list, so Exit releases the same object the lock was
                // taken on.
                Monitor.Enter(list = _availResource, ref lockTaken);

                foreach (var element in _availResource)
                {
                    element.SignalEvent.Set();
                }

                _availResource.Clear();
            }
            finally
            {
                if (lockTaken) Monitor.Exit(list);
            }
        }

        /// <summary>
        /// Returns the channel once the caller holds the resource. While another caller holds it,
        /// this blocks until Release or Reset and then tries again.
        /// </summary>
        public int TakeOrWait(int resourceNumber)
        {
            ResourceCounterInstallment element;
            int channelNumber;

            lock (_availResource)
            {
                element = _availResource.FirstOrDefault(x => x.ResourceNumber == resourceNumber);

                if (element == null)
                {
                    element = new ResourceCounterInstallment(resourceNumber);
                    _availResource.Add(element);

                    if (_availChannel.ContainsKey(resourceNumber))
                    {
                        channelNumber = _availChannel[resourceNumber];
                    }
                    else
                    {
                        channelNumber = GetFreeChannelNumber();
                        _availChannel.Add(resourceNumber, channelNumber);
                    }

                    element.ChannelNumber = channelNumber;

                    Console.WriteLine("{0}: {1}-{2} - {3}", "Resuming", element.ResourceNumber, element.ChannelNumber,
                        Thread.CurrentThread.ManagedThreadId);
                    // Leaves the event unset, so later callers for this resource block until it is
                    // released.
                    element.SignalEvent.Reset();

                    return element.ChannelNumber;
                }
            }

            // Waits outside the lock so that the holder can call Release.
            element.SignalEvent.Wait();

            // Looks up again, since another woken waiter may have taken the resource first.
            return TakeOrWait(resourceNumber);
        }

        #endregion

        #region Private

        /// <summary>
        /// Counts up from 0 to the first number in neither the mapped channels nor the serial-port
        /// list. For example, with 0, 1 and 3 used, it returns 2. It is only called from TakeOrWait
        /// while the lock is held.
        /// </summary>
        private int GetFreeChannelNumber()
        {
            var channelNumber = 0;

            while (true)
            {
                var channelsUsed = _availChannel.Values.ToList().Union(GetSerialPortChannelTaken()).ToList();

                if (channelsUsed.Contains(channelNumber))
                {
                    channelNumber++;
                    continue;
                }

                break;
            }

            return channelNumber;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Holder entry for one resource, with its channel and the event that its waiters block on.
    /// </summary>
    public class ResourceCounterInstallment
    {
        #region Constructors

        public ResourceCounterInstallment(int resourceNumber)
        {
            ResourceNumber = resourceNumber;
            SignalEvent = new ManualResetEventSlim();
        }

        #endregion

        #region Properties

        public int ChannelNumber { get; set; } = 0;

        public int ResourceNumber { get; }

        public ManualResetEventSlim SignalEvent { get; }

        #endregion
    }
}

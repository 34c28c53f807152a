/*
 * Reads a drive board's logged entries one numbered slot at a time and turns each into an
 * IFaultInfo. Addresses are built from the channel's board identifier, a logger prefix supplied by
 * the subclass and a two-digit slot number. Each slot's State, Type, Timestamp and Description are
 * read as sub-addresses. Count, Current and ReadEntries all go through ExceptionHandler, which
 * turns lost-connection errors into a default result plus a false flag, so callers can stop
 * reading without catching an exception. Subclasses fix the prefix and may override the slot count
 * and the per-slot read.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using Core.Modules.OpcServer.Wrapper;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries
{
    internal abstract class EntriesProvider : IEntriesProvider
    {
        protected readonly IChannelInfo m_channel;
        protected readonly IDriveConnectivityService m_driveConnector;
        /// <summary>
        /// Name segment placed before the slot number in every address and used to tag log
        /// messages; it is fixed per subclass.
        /// </summary>
        protected readonly string m_loggerAddressPrefix;
        protected readonly IDSLoggerManager m_loggerManager;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EntriesProvider(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager, string loggerAddressPrefix)
        {
            m_channel = channel;
            m_driveConnector = driveConnector;
            m_loggerManager = loggerManager;
            m_loggerAddressPrefix = loggerAddressPrefix;
        }

        public IChannelInfo Channel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_channel; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Count()
        {
            // If the drive drops while counting, the default 0 is returned instead of an
            // exception.
            return ExceptionHandler(InternalCount).Item1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IFaultInfo Current()
        {
            // Slot 0 is read as the current entry; the result is null when that slot is empty,
            // unreadable or the connection is lost.
            return ExceptionHandler(() => Read(0)).Item1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<IFaultInfo> ReadEntries(DateTime? oldestDate, int count = -1)
        {
            List<IFaultInfo> entries = new List<IFaultInfo>();

            if (!m_driveConnector.IsConnectedToDevice)
            {
                return entries;
            }

            if (m_channel.ChannelStatus == ChannelStatus.Stopped)
            {
                return entries;
            }

            // A count of -1 means no limit was given, so the number of slots the board answers for
            // is probed first.
            if (count == -1)
            {
                count = Count();
            }

            for (int i = 0; i < count; ++i)
            {
                var t = ExceptionHandler(() => Read(i));
                // A false flag means the connection was lost, so the remaining slots are not
                // tried. Other failures give a true flag with a null item, and reading goes on.
                if (!t.Item2)
                {
                    break;
                }
                var item = t.Item1;

                if (item != null && !item.IsEmpty)
                {
                    // Stops at the first entry dated at or before oldestDate and drops it, so
                    // later slots are not read. With oldestDate null, every non-empty slot up to
                    // count is kept.
                    if (oldestDate.HasValue && item.Time <= oldestDate)
                    {
                        break;
                    }

                    entries.Add(item);
                }
            }

            return entries;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Tuple<T, bool> ExceptionHandler<T>(Func<T> action)
        {
            try
            {
                if (action == null)
                {
                    return new Tuple<T, bool>(default(T), true);
                }

                return new Tuple<T, bool>(action(), true);
            }
            catch (ConnectionLostException)
            {
                m_loggerManager.LogInformation($"{m_loggerAddressPrefix}: No device connection.");
                return new Tuple<T, bool>(default(T), false);
            }
            catch (System.Runtime.InteropServices.COMException x)
            {
                // Only this one COM error code is handled as a lost connection; any other COM
                // error is rethrown to the caller.
                if (x.ErrorCode == unchecked((int)0x800706BA))
                {
                    m_loggerManager.LogInformation($"{m_loggerAddressPrefix}: No device connection.");
                    return new Tuple<T, bool>(default(T), false);
                }

                throw;
            }
            catch (TimeoutException)
            {
                m_loggerManager.LogInformation($"{m_loggerAddressPrefix}: No device connection.");
                return new Tuple<T, bool>(default(T), false);
            }
            catch (Exception ex)
            {
                var logError = $"{ex} Error on erasing {m_loggerAddressPrefix}";
                // InvalidOperationException goes only to the debug log, and anything else is
                // logged as an error. Both keep the true flag, so ReadEntries moves on to the next
                // slot.
                if (ex is InvalidOperationException)
                {
                    m_loggerManager.DebugLog(logError);
                }
                else
                {
                    m_loggerManager.LogError(logError);
                }
                return new Tuple<T, bool>(default(T), true);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string GetAddress(int positon, string prefix, string postfix = null)
        {
            // Example: board identifier B, prefix "EL.L" and position 5 give "B.EL.L_05", and
            // adding postfix "State" gives "B.EL.L_05.State". The 00 format pads to two digits but
            // does not cut longer numbers, so 123 gives "_123".
            if (string.IsNullOrWhiteSpace(postfix))
            {
                return string.Format("{0}.{1}_{2:00}", m_channel.ToBoardIdentifier(), prefix, positon);
            }
            else
            {
                return string.Format("{0}.{1}_{2:00}.{3}", m_channel.ToBoardIdentifier(), prefix, positon, postfix);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual int InternalCount()
        {
            int count = 0;
            // Probes slots from 0 up to 99 until a read throws. If slots 0 to 2 answer and slot 3
            // throws, the count is 3, and the result never exceeds 100.
            while (count < 100)
            {
                IAddress address = DriveAddress.Parse(GetAddress(count, m_loggerAddressPrefix));
                try
                {
                    m_driveConnector.ReadRaw(address);
                }
                catch (Exception)
                {
                    break;
                }
                count++;
            }

            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual IFaultInfo Read(int positon)
        {
            if (!m_driveConnector.IsConnectedToDevice)
            {
                return null;
            }

            // The slot's base address is read first; an empty value means nothing is logged there.
            string data = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, null));

            if (string.IsNullOrWhiteSpace(data))
            {
                return null;
            }

            var result = new FaultInfo();
            result.State = FaultInfoParser.ConvertToState(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "State")));
            // When the State sub-address gives Free, the state is parsed from the base value
            // instead. Type below falls back the same way when it is Unknown.
            if (result.State == FaultState.Free)
            {
                result.State = FaultInfoParser.ParseState(data, m_loggerManager);
            }

            result.Type = FaultInfoParser.ConvertToType(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "Type")));

            if (result.Type == FaultType.Unknown)
            {
                result.Type = FaultInfoParser.ParseType(data, m_loggerManager);
            }

            // Entries still empty after both fallbacks are dropped before Timestamp and
            // Description are read, which saves those two reads.
            if (result.IsEmpty)
            {
                return null;
            }

            result.Time = FaultInfoParser.ConvertToDateTime(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "Timestamp")));
            result.Description = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "Description"));

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected string ReadRaw(string stringAddress)
        {
            // A missing parameter yields empty text. Any other exception from parsing or reading
            // passes up to the caller, where ExceptionHandler deals with it.
            try
            {
                IAddress address = DriveAddress.Parse(stringAddress);

                object data = m_driveConnector.ReadRaw(address);

                // A null value comes back as empty text, so Read treats it as an empty slot.
                return data != null ? data.ToString() : string.Empty;
            }
            catch (ParameterNotFoundException)
            {
                //can not read the fault
                return string.Empty;
            }
        }
    }
}

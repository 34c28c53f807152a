/*
 * Reads event-log entries from a drive channel, one entry per position. InternalCount reads the
 * number of entries from a fixed info address and falls back to the base count if anything throws.
 * Read builds an entry from several raw reads under m_loggerAddressPrefix. It returns null when
 * the drive is disconnected, when the code text is blank, or when the entry is empty after state
 * and type are filled. The remaining fields are read only after that check passes.
 */
using System;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Events
{
    /// <summary>
    /// Overrides the count and per-entry read of EventEntriesProvider, using its fields
    /// m_driveConnector, m_channel, m_loggerManager and m_loggerAddressPrefix.
    /// </summary>
    internal class UnicosEventEntriesProvider : EventEntriesProvider
    {
        public UnicosEventEntriesProvider(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager) : base(driveConnector, channel, loggerManager)
        {}

        protected override int InternalCount()
        {
            IAddress address = null;
            // The address is rebuilt on every call from the channel and the fixed index 3010.
            address = (IAddress) AddressParser.CreateInfoAddress(m_channel, 3010);

            int nrOfFaultLogEntries;
            try
            {
                // A disconnected drive gives a count of zero without any read.
                if (!m_driveConnector.IsConnectedToDevice)
                {
                    nrOfFaultLogEntries = 0;
                }
                else
                {
                    var countObject = m_driveConnector.ReadRaw(address);
                    nrOfFaultLogEntries = 0;
                    // A boxed int is used directly; any other non-null value is parsed from its
                    // text, so "7" gives 7; null gives 0.
                    if (countObject is int val)
                        nrOfFaultLogEntries = val;
                    else if (countObject != null)
                        nrOfFaultLogEntries = int.Parse(countObject.ToString());
                    else
                        nrOfFaultLogEntries = 0;
                }
            }
            catch (Exception)
            {
                // Any exception lands here and makes the base result the count. This includes a
                // failed read and int.Parse rejecting text such as "abc" or a value beyond int
                // range.
                nrOfFaultLogEntries = base.InternalCount();
            }
            return nrOfFaultLogEntries;
        }

        protected override IFaultInfo Read(int positon)
        {
            if (!m_driveConnector.IsConnectedToDevice)
                return null;

            // The code is read with no signal name; blank or whitespace text means no entry exists
            // at this position.
            string code = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, null));
            if (string.IsNullOrWhiteSpace(code))
                return null;

            var faultInfo = new FaultInfo();
            var stateRaw = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.TargetState));
            // The dedicated state signal wins; the code text is parsed only when that signal
            // converts to Unknown.
            faultInfo.State = FaultInfoParser.ConvertToState(stateRaw);
            if (faultInfo.State == FaultState.Unknown)
                faultInfo.State = FaultInfoParser.ParseState(code, m_loggerManager);

            faultInfo.Type = FaultInfoParser.ConvertToType(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.Type)));
            if (faultInfo.Type == FaultType.Unknown)
                faultInfo.Type = FaultInfoParser.ParseType(code, m_loggerManager);

            // The empty check follows state and type, so an empty entry skips every later read.
            if (faultInfo.IsEmpty)
                return null;

            faultInfo.Time = FaultInfoParser.ConvertToDateTime(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.TexId)));
            faultInfo.Description = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.Name));
            faultInfo.Number = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.Id));

            // The main code passes string.Empty as its middle part, while FB and Aux read all
            // three parts.
            CodeInfo codeInfo = CodeInfo.Create(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.CodeSrc)), string.Empty, ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.CodeX2)));
            faultInfo.Code = codeInfo;
            CodeInfo fbCodeInfo = CodeInfo.Create(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.FbCodeSrc)), ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.FbCodeX1)), ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.FbCodeX2)));
            faultInfo.FB = fbCodeInfo;

            CodeInfo auxInfo = CodeInfo.Create(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.AuxCodeSrc)), ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.AuxCodeX1)), ReadRaw(GetAddress(positon, m_loggerAddressPrefix, EventLoggerSignalNames.AuxCodeX2)));
            faultInfo.Aux = auxInfo;

            return faultInfo;
        }
    }
}

/*
 * Reads fault-log entries from a connected drive. UnicosFaultEntriesProvider reads the entry count
 * from an info address and builds each entry from one base address plus lettered sub-addresses
 * under m_loggerAddressPrefix. Both methods return an empty result while the connector is
 * disconnected. FaultEntriesProvider supplies the FL.L prefix to EntriesProvider.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Faults;
using DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Entries;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using System;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Drive.FaultsAndEvents.Faults
{
	internal class UnicosFaultEntriesProvider : FaultEntriesProvider
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UnicosFaultEntriesProvider(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager)
			: base(driveConnector, channel, loggerManager)
		{
		}

		/// <summary>
		/// Reads the count from info address 3002 on this channel. A raw value that is already an
		/// int is returned as is, and a null value gives 0.
		/// </summary>
		protected override int InternalCount()
		{
			IAddress countAddress = AddressParser.CreateInfoAddress(m_channel, 3002);
			int count;
			try
			{
				if (!m_driveConnector.IsConnectedToDevice)
				{
					return 0;
				}
				object val = m_driveConnector.ReadRaw(countAddress);
				if (val is int)
				{
					return (int)val;
				}
				if (val == null)
				{
					return 0;
				}
				// Any other value is read as text, so a string "12" becomes 12. A parse failure is
				// caught below.
				count = int.Parse(val.ToString());
			}
			catch (Exception)
			{
				// Any exception, including a failed int.Parse, falls back to the inherited count.
				count = base.InternalCount();
			}
			return count;
		}

		protected override IFaultInfo Read(int positon)
		{
			if (!m_driveConnector.IsConnectedToDevice)
			{
				return null;
			}
			// The base address without a suffix holds the entry's raw text. A blank value marks an
			// empty slot.
			string rawValue = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, null));
			if (string.IsNullOrWhiteSpace(rawValue))
			{
				return null;
			}
			FaultInfo faultInfo = new FaultInfo();
			faultInfo.State = FaultInfoParser.ConvertToState(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "E")));
			// When sub-address E yields the default state, the state is parsed from the raw text
			// instead.
			if (faultInfo.State == default(FaultState))
			{
				faultInfo.State = FaultInfoParser.ParseState(rawValue, m_loggerManager);
			}
			faultInfo.Type = FaultInfoParser.ParseType(rawValue, m_loggerManager);
			// Emptiness is checked after state and type are set, so an empty entry costs only
			// three reads.
			if (faultInfo.IsEmpty)
			{
				return null;
			}
			faultInfo.Time = FaultInfoParser.ConvertToDateTime(ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "G")));
			faultInfo.Description = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "C"));
			faultInfo.Extra = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "J"));
			faultInfo.Name = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "B"));
			faultInfo.Number = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "A"));
			string codeD = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "L"));
			string codeF = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "K"));
			// The code has no middle part, so it gets an empty string.
			faultInfo.Code = CodeInfo.Create(codeD, string.Empty, codeF);
			string fbD = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "F"));
			string fbE = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "H"));
			string fbF = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "I"));
			faultInfo.FB = CodeInfo.Create(fbD, fbE, fbF);
			string auxD = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "M"));
			string auxE = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "N"));
			string auxF = ReadRaw(GetAddress(positon, m_loggerAddressPrefix, "O"));
			faultInfo.Aux = CodeInfo.Create(auxD, auxE, auxF);
			return faultInfo;
		}
	}
	internal class FaultEntriesProvider : EntriesProvider
	{
		/// <summary>
		/// This is handed to EntriesProvider as the logger address prefix.
		/// </summary>
		public const string FaultLoggerPrefix = "FL.L";

		public FaultEntriesProvider(IDriveConnectivityService driveConnector, IChannelInfo channel, IDSLoggerManager loggerManager)
			: base(driveConnector, channel, loggerManager, FaultLoggerPrefix)
		{
		}
	}
}

using System;
using System.Linq;
using GarrotroCommWrapper;
using Core.Lib.BaseClass;
using Core.Lib.Interface;

namespace Core.Modules.OpcServer.GarrotroComm
{
	public partial class GarrotroServer : Core.Modules.OpcServer.Wrapper.ServerBase, IGarrotroServer
	{
		/// <summary>
		/// Returns null in two cases: no drive has this address, or the drive does not implement
		/// IDriveParameterSource. Both cases are logged.
		/// </summary>
		public ParameterViewModel GetParameterViewModel(string driveAddress, int group, int index)
		{
			// If several drives share the address, the first one in the GetDrives order is used.
			IOpcDrive drive = this.GetDrives()?.FirstOrDefault(d => d.DriveAddress == driveAddress);

			if (drive == null)
			{
				YHZylid1si.LogError("ParameterServer: Drive with address=" + driveAddress + " not found!");
				return null;
			}

			IDriveParameterSource paramSource = drive as IDriveParameterSource;

			if (paramSource != null)
			{
				return paramSource.GetParameterViewModel(group, index);
			}
			else
			{
				YHZylid1si.LogError("ParameterServer: Drive with address=" + driveAddress + ", number=" + group + " and index=" + index + " not found!");
			}

			return null;
		}
		
		public void ShutDown()
		{
			// Parameter values are updated for every drive while the item updater still exists.
			// The updater is disposed next, and the server link is deleted last.
			foreach (GarrotroDrive drive in n2ByP4OWq7)
			{
				UpdateParValue(drive.Channel, drive.DriveAddress);
			}
			
			this.ItemValueUpdater.Dispose();
			
			// Now let GarrotroServer know about shutdown
			vjnyWttHDh.DeleteServer();
		}
		
		public GarrotroReferenceValues GetActualReferenceValues(int channel, int driveNode)
		{
			int voltReferenceMax;
			int voltReferenceMin;
			int currReferenceMax;
			int operatingSystemsCommVersion;
			string currCtrlVersion;

			// A nonzero result from closing the command channel leads to one open and close cycle
			// before reading. The result of that second close is not checked.
			if (this.vjnyWttHDh.CloseCommnadChannel(channel, driveNode) != 0)
			{
				if (OpenCommandChannel(channel, driveNode))
				{
					this.vjnyWttHDh.CloseCommnadChannel(channel, driveNode);
				}
			}

			voltReferenceMax = (int)this.vjnyWttHDh.GetVoltReferenceMax(channel, driveNode);
			operatingSystemsCommVersion = (int)this.vjnyWttHDh.GetOperatingSystemsCommProtocolVersion(channel, driveNode);
			voltReferenceMin = (int)this.vjnyWttHDh.GetVoltReferenceMin(channel, driveNode);

			// The record count must be read before GetCurrCtrlVersion, because it is passed to
			// that call as its size.
			ushort size = this.vjnyWttHDh.GetParRecordCount(channel, driveNode);

			currReferenceMax = this.vjnyWttHDh.GetCurrReferenceMax(channel, driveNode);

			currCtrlVersion = (string)this.vjnyWttHDh.GetCurrCtrlVersion(channel, driveNode, size);

			GarrotroReferenceValues refValues = new GarrotroReferenceValues(voltReferenceMax, voltReferenceMin, operatingSystemsCommVersion,
				currReferenceMax, currCtrlVersion);

			return refValues;
		}

		/// <summary>
		/// Get code of the first fault log entry
		/// </summary>
		/// <param name="channel">Drive channel</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="faultDataType">Fault data type</param>
		/// <returns>fault code, 0 if there is none</returns>
		public int GetFaultCode(int channel, int driveNode, int faultDataType)
		{
			uint faultCode = 0;
			int nofFaults = 0;

			// Only entry 0 of the log is returned. A failing read or an empty log gives 0.
			if (this.vjnyWttHDh.ReadFaultLog(channel, driveNode, faultDataType) == 0)
			{
				nofFaults = this.vjnyWttHDh.GetNofFaultLogEntries(channel, driveNode);
				if (nofFaults > 0)
				{
					faultCode = this.vjnyWttHDh.GetFaultLogEntry(channel, driveNode, 0);
				}
			}
			return (int)faultCode;
		}
		
		/// <summary>
		/// Get fault information from drive
		/// </summary>
		/// <param name="channel">Drive channel</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="faultDataType">Fault data type</param>
		/// <returns>fault log entry code, 0 if there is none</returns>
		public int GetAlarmCode(int channel, int driveNode, int faultDataType)
		{
			uint resultErrGrpCode = 0;    // return val (no error)
			int nofErrors = 0;

			// Data type 2 is passed on to ReadFaultLog as 0x0102. Any other value is passed on
			// unchanged.
			if (faultDataType == 2)
			{
				faultDataType = 0x0102;
			}

			// A failing read or an empty log yields 0, which is the same value as "no alarm".
			if (this.vjnyWttHDh.ReadFaultLog(channel, driveNode, faultDataType) != 0)
			{
				return (int)resultErrGrpCode;
			}

			nofErrors = this.vjnyWttHDh.GetNofFaultLogEntries(channel, driveNode);
			if (nofErrors <= 0)
			{
				return (int)resultErrGrpCode;
			}

			// nxNRxtZpAW persists between calls. The log can shrink between reads, so the index is
			// clamped to the last entry before it is used.
			if (nxNRxtZpAW >= nofErrors)
			{
				nxNRxtZpAW = nofErrors - 1;
			}

			resultErrGrpCode = this.vjnyWttHDh.GetFaultLogEntry(channel, driveNode, nxNRxtZpAW);

			// This steps through the log one entry per several calls rather than per call. The
			// countdown runs down to zero, then the flag is set, and only on the next call does
			// the index advance. Each entry is therefore returned on several consecutive calls.
			if (UNeRdgmQY8)
			{
				nxNRxtZpAW++;
				UNeRdgmQY8 = false;
			}
			else if (qcwRtJwXqc != 0)
			{
				qcwRtJwXqc--;
			}
			else
			{
				UNeRdgmQY8 = true;
				qcwRtJwXqc = 2;
			}

			// Wraps to the first entry after the last one, so the cycle repeats for as long as
			// entries exist.
			if (nxNRxtZpAW >= nofErrors)
			{
				nxNRxtZpAW = 0;
			}

			return (int)resultErrGrpCode;
		}

		/// <summary>
		/// Get fault description text (PCU_Drv_FaultLogDescrGet)
		/// </summary>
		/// <param name="channel">Channel number</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="baseCode">FC base (MSB) </param>
		public string GetFaultText(int channel, int driveNode, int baseCode)
		{
			uint arg;
			uint fcbase = 0;

			// Swaps the two low bytes of baseCode, and bits above the low 16 are dropped. For
			// example, 0x1234 gives fcbase 0x3412, and with selector 36 arg becomes 0x34120024.
			if((baseCode & 0xff00) != 0)
			{
			    fcbase += (uint)(( baseCode & 0xff00 ) >> 8);
			}

			if((baseCode & 0x00ff) != 0)
			{
			    fcbase += (uint)(( baseCode & 0x00ff ) << 8);
			}

			// The low 16 bits of arg select the kind of text and the high 16 bits carry the
			// swapped code. The text methods differ only in this selector value.
			arg = 36;
			arg += fcbase << 16;

			return (string)this.vjnyWttHDh.GetDescriptionFromDoc(channel, driveNode, arg);
		}

		
		/// <summary>
		/// Get fault description text (PCU_Drv_FaultLogDescrGet)
		/// </summary>
		/// <param name="channel">Channel number</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="baseCode">FC base (MSB) </param>
		public string GetFaultTextInstruction(int channel, int driveNode, int baseCode)
		{
			uint arg;
			uint fcbase = 0;

			if((baseCode & 0xff00) != 0)
			{
			    fcbase += (uint)(( baseCode & 0xff00 ) >> 8);
			}

			if((baseCode & 0x00ff) != 0)
			{
			    fcbase += (uint)(( baseCode & 0x00ff ) << 8);
			}

			arg = 32;
			arg += fcbase << 16;
			
			return (string)this.vjnyWttHDh.GetDescriptionFromDoc(channel, driveNode, arg);
		}
		
		
		/// <summary>
		/// Get alarm description text (PCU_Drv_FaultLogDescrGet)
		/// </summary>
		/// <param name="channel">Channel number</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="baseCode">FC base (MSB) </param>
		public string GetAlarmText(int channel, int driveNode, int baseCode)
		{
			uint arg;
			uint fcbase = 0;

			if((baseCode & 0xff00) != 0)
			{
			    fcbase += (uint)(( baseCode & 0xff00 ) >> 8);
			}

			if((baseCode & 0x00ff) != 0)
			{
			    fcbase += (uint)(( baseCode & 0x00ff ) << 8);
			}

			arg = 37;
			arg += fcbase << 16;

			return (string)this.vjnyWttHDh.GetDescriptionFromDoc(channel, driveNode, arg);
		}

		
		/// <summary>
		/// Get alarm description text (PCU_Drv_FaultLogDescrGet)
		/// </summary>
		/// <param name="channel">Channel number</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="baseCode">FC base (MSB) </param>
		public string GetAlarmTextInstruction(int channel, int driveNode, int baseCode)
		{
			uint arg;
			uint fcbase = 0;

			if((baseCode & 0xff00) != 0)
			{
			    fcbase += (uint)(( baseCode & 0xff00 ) >> 8);
			}

			if((baseCode & 0x00ff) != 0)
			{
			    fcbase += (uint)(( baseCode & 0x00ff ) << 8);
			}

			arg = 33;
			arg += fcbase << 16;
			
			return (string)this.vjnyWttHDh.GetDescriptionFromDoc(channel, driveNode, arg);
		}

		
		/// <summary>
		/// Get event description text (PCU_Drv_FaultLogDescrGet)
		/// </summary>
		/// <param name="channel">Channel number</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="baseCode">FC base (MSB) </param>
		public string GetEventText(int channel, int driveNode, int baseCode)
		{
			uint arg;
			uint fcbase = 0;

			if((baseCode & 0xff00) != 0)
			{
			    fcbase += (uint)(( baseCode & 0xff00 ) >> 8);
			}

			if((baseCode & 0x00ff) != 0)
			{
			    fcbase += (uint)(( baseCode & 0x00ff ) << 8);
			}

			arg = 44;
			arg += fcbase << 16;
			
			return (string)this.vjnyWttHDh.GetDescriptionFromDoc(channel, driveNode, arg);
		}
		
		
		/// <summary>
		/// Get event description text instruction (PCU_Drv_FaultLogDescrGet)
		/// </summary>
		/// <param name="channel">Channel number</param>
		/// <param name="driveNode">drive node</param>
		/// <param name="baseCode">FC base (MSB) </param>
		public string GetEventTextInstruction(int channel, int driveNode, int baseCode)
		{
			uint arg;
			uint fcbase = 0;

			if((baseCode & 0xff00) != 0)
			{
			    fcbase += (uint)(( baseCode & 0xff00 ) >> 8);
			}

			if((baseCode & 0x00ff) != 0)
			{
			    fcbase += (uint)(( baseCode & 0x00ff ) << 8);
			}

			arg = 35;
			arg += fcbase << 16;
			
			return (string)this.vjnyWttHDh.GetDescriptionFromDoc(channel, driveNode, arg);
		}
		
		
		/// <summary>
		/// Get Data items related to notification from CONV drive
		/// </summary>
		/// <param name="channel">drive channel</param>
		/// <param name="drive">drive node</param>
		/// <param name="size">size</param>
		/// <param name="groupIndexes">groupindexes</param>
		/// <param name="values">values</param>
		public int GetDataItems(int channel, int drive, int size, ushort[] groupIndexes, uint[] values)
		{			
			return ( this.vjnyWttHDh.GetDataItems(channel, drive, size, groupIndexes, values));
		}

		/// <summary>
		/// Reads out a parameter.
		/// </summary>
		/// <param name="channel">channel of drive to be read</param>
		/// <param name="node">node number of Drive</param>
		/// <param name="group">parameter group of parameter</param>
		/// <param name="parameter">parameter number in group</param>
		/// <returns>ParameterDTO-object containing all param. informations, null if not found</returns>
		public ParameterDTO TestParameter(int channel, int node, int group, int parameter)
		{
			int param_nmb;    // Parameter number
			int par_index;    // Parameter index

			string text;    
		
			ParameterDTO d = null;

			param_nmb = (int)vjnyWttHDh.Par_GetNmbByIndex(channel, node, group);

			// Returns null when the group is unknown or the parameter index is still not found
			// after the retry.
			if (param_nmb == -1)
			{
				// no parameter group found!
				return null;
			}
			
			par_index = vjnyWttHDh.Par_GetIndex(channel, node, group, parameter);

			// The index may not be known until the group's entries have been loaded, so the lookup
			// is retried once after Par_GetEntries.
			if (par_index == -1)
			{
				vjnyWttHDh.Par_GetEntries(channel, node, param_nmb);
				par_index = vjnyWttHDh.Par_GetIndex(channel, node, group, parameter);
			}
			
			if (par_index == -1)
			{
				// no parameter indices found!
				return null;
			}
			
			text = (string)vjnyWttHDh.Par_GetFormatText(channel, node, param_nmb, par_index);

			d = new ParameterDTO();
			d.setChannel(channel);
			d.setDriveNode(node);
			d.setGroup(group);
			d.setParId(parameter);
			d.setDataType("");
			d.setText(text);
			// The name is the channel number followed directly by the node number with no
			// separator, so channel 1 with node 23 and channel 12 with node 3 both give "123".
			d.setName(string.Concat(new string[] { "", channel.ToString(), "", node.ToString(), "" }));

			return d;
		}


		/// <summary>
		/// Checks if a node is connected to server.
		/// </summary>
		/// <param name="opcAddr">address of node that will be checked</param>
		/// <returns>true is node is connected to server, false otherwise</returns>
		public bool IsConnected(string opcAddr)
		{
			/// get nodeID
			string opcAddrWOPointName = opcAddr;		
			// The address is expected as "{channel}" followed by one separator character and
			// "{node}". For example, "{1}.{5}" gives channel 1 and node 5. A missing '}' or
			// non-numeric text makes Substring or int.Parse throw instead of returning false.
			int posCloseCurlyBrace = opcAddrWOPointName.IndexOf('}');

			// get channel
			int channel = int.Parse(opcAddrWOPointName.Substring(1, posCloseCurlyBrace - 1));
			// get node
			int node = int.Parse(opcAddrWOPointName.Substring(posCloseCurlyBrace + 2, opcAddrWOPointName.LastIndexOf('}') - (posCloseCurlyBrace + 2)));

			return IsConnected(channel, node);
		}

		/// <summary>
		/// Checks if a node is connected to server.
		/// </summary>
		/// <param name="channel">channel of node that will be checked</param>
		/// <param name="node">node of node that will be checked</param>
		/// <returns>true is node is connected to server, false otherwise</returns>
		public bool IsConnected(int channel, int node)
		{
			byte nodeStatusByteHighNibble = 0;

			byte bitFlags_channelDefinedHighNibble;

			if (vjnyWttHDh.GetNodeStatus(channel, node, ref nodeStatusByteHighNibble) == 0)
			{
				// no error
				bitFlags_channelDefinedHighNibble = nodeStatusByteHighNibble;
			}
			else
			{
				// ERROR: no info
				return false;
			}

			// Only bit 0 of the status byte counts as connected. The other bits are ignored, and a
			// failed status call also gives false.
			if ((bitFlags_channelDefinedHighNibble & 0x01) != 0)
			{
				/// connected, succesfull communication
				return true;
			}
			else
			{
				/// probably not connected or not powered or no succesfull communication or not present
				return false;
			}
		}

		/// <summary>
		/// Value that specifies if all drive can be connected to by server or
		/// only controlled drives are possible to control by server
		/// </summary>
		public bool LimitedNumberOfDrives
		{
			get { return IahRIgu3Qi; }
			set { IahRIgu3Qi = value; }
		}

		public string GetText(int channel, int node, uint value)
		{
			return getText(channel, node, value);
		}

		public string GetText(int channel, int drivenode, ulong key)
		{
			return (string)this.vjnyWttHDh.GetTxt64(channel, drivenode, key);
		}
	}
}

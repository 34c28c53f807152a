/*
 * Builds and parses parameter addresses of the form "channel@node:PAR.group.index", with group and
 * index zero-padded to three digits. The constructor splits an address string into drive part,
 * channel, node, group and index, and Addr rebuilds the string from those values.
 */
using System;

namespace Core.Modules.OpcServer.Wrapper
{
	public class OpcParameterAddress
	{
		public static string ParameterItemNamePrefix
		{
			get
			{
				return "PAR.";
			}
		}

		/// <summary>
		/// Rebuilt from the parsed numbers, so it is in padded form and follows later changes to
		/// GroupIndex or ParameterIndex.
		/// </summary>
		public string Addr => CreateString(Channel, Node, GroupIndex, ParameterIndex);

		/// <summary>
		/// Reads an address in the form <see cref="CreateString(int, int, int, int)"/> writes,
		/// "channel@node:PAR.group.index"; DriveAddress is the part before the item name.
		/// </summary>
		public OpcParameterAddress(string opcAddress)
		{
			// The last occurrence is used, matched ordinally, so a drive part containing the
			// prefix text does not mislead the split.
			int itemStart = opcAddress.LastIndexOf(ParameterItemNamePrefix, StringComparison.Ordinal);
			if (itemStart < 0)
			{
				throw new ArgumentException("Not a parameter address: " + opcAddress);
			}

			// For "1@5:PAR.010.003" this gives DriveAddress "1@5", and later Channel 1, Node 5,
			// GroupIndex 10, ParameterIndex 3.
			DriveAddress = opcAddress.Substring(0, itemStart).TrimEnd(':', '.');
			string[] drive = DriveAddress.Split('@');
			string[] item = opcAddress.Substring(itemStart + ParameterItemNamePrefix.Length).Split('.');
			// If the drive part is not two integers joined by '@', Channel and Node stay 0 and no
			// error is raised.
			if (drive.Length == 2 && int.TryParse(drive[0], out int channel) && int.TryParse(drive[1], out int node))
			{
				Channel = channel;
				Node = node;
			}

			// A non-numeric item part makes int.Parse throw, and a missing second part makes
			// item[1] throw.
			GroupIndex = int.Parse(item[0]);
			ParameterIndex = int.Parse(item[1]);
		}

		public int Channel { get; private set; }

		public string DriveAddress { get; private set; }

		public int GroupIndex { get; set; }

		public int Node { get; private set; }

		public int ParameterIndex { get; set; }

		public static string CreateString(int channel, int driveNode, int parameterGroup, int parameterIndex)
		{
			return $"{channel}@{driveNode}:{CreateItemName(parameterGroup, parameterIndex)}";
		}

		public static string CreateString(int channel, int driveNode, ushort groupAndParameterIndex)
		{
			return $"{channel}@{driveNode}:{CreateItemName(groupAndParameterIndex)}";
		}

		public static string CreateItemName(int parameterGroup, int parameterIndex)
		{
			// d3 pads to at least three digits; values above 999 print in full.
			return $"{ParameterItemNamePrefix}{parameterGroup:d3}.{parameterIndex:d3}";
		}

		public static string CreateItemName(ushort groupAndParameterIndex)
		{
			// The high byte is the group and the low byte the index: 0x0A03 gives "PAR.010.003".
			return $"{ParameterItemNamePrefix}{(groupAndParameterIndex >> 8) & 0xFF:d3}.{groupAndParameterIndex & 0xFF:d3}";
		}

		public static bool IsParameterAddress(string opcAddress)
		{
			// Needs a ':' directly before the prefix, so a bare item name is not matched. Null or
			// blank input gives false.
			if (!string.IsNullOrWhiteSpace(opcAddress) && opcAddress.Contains(":" + ParameterItemNamePrefix))
			{
				return true;
			}
			return false;
		}

		public static bool IsParameterItemName(string opcItemName)
		{
			// Unlike IsParameterAddress, the prefix may appear anywhere, with no ':' needed.
			if (!string.IsNullOrWhiteSpace(opcItemName) && opcItemName.Contains(ParameterItemNamePrefix))
			{
				return true;
			}
			return false;
		}
	}
}

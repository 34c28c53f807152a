/*
 * Describes one board entry offered by a selector view: its display name, drive type text,
 * platform type, and the node and channel numbers that locate it. Each property stores and returns
 * its field unchanged, with no range or null checks, so negative numbers and null strings pass
 * through.
 */
using System.Runtime.CompilerServices;
using DRAVEVIO.Model.Drive;

namespace DRAVEVIO.Model.Views
{
	public class OpcBoardSelectorItem
	{
		private int channelNumber;

		private string driveType;

		private string name;

		private int nodeNumber;

		private DrivePlatformType platformType;

		/// <summary>
		/// A plain int with no bounds, so nothing in this class limits it to channels the board
		/// actually has.
		/// </summary>
		public int ChannelNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return channelNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				channelNumber = value;
			}
		}

		public string DriveType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return driveType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				driveType = value;
			}
		}

		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				name = value;
			}
		}

		public int NodeNumber
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return nodeNumber;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				nodeNumber = value;
			}
		}

		public DrivePlatformType PlatformType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return platformType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				platformType = value;
			}
		}
	}
}

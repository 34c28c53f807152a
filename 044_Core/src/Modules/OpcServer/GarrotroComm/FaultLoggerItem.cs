/*
 * Pairs a fault logger interface item with its data item so that both can be stored and passed on
 * as one object.
 */
using GarrotroCommWrapper;
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer.GarrotroComm
{
	internal class FaultLoggerItem
	{
		public FaultLoggerInterfaceItem DataInterface;

		public FaultLoggerDataItem DataItem;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public FaultLoggerItem(FaultLoggerInterfaceItem @interface, FaultLoggerDataItem data)
		{
			// Both arguments are stored as given, and a null argument is not rejected.
			DataInterface = @interface;
			DataItem = data;
		}
	}
}

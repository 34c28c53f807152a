using GarrotroCommWrapper;
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer.GarrotroComm
{
	/// <summary>
	/// One event logger entry: the logger's interface item paired with the data item of the same index.
	/// </summary>
	internal class EventLoggerItem
	{
		public EventLoggerInterfaceItem DataInterface;

		public EventLoggerDataItem DataItem;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EventLoggerItem(EventLoggerInterfaceItem @interface, EventLoggerDataItem data)
		{
			DataInterface = @interface;
			DataItem = data;
		}
	}
}

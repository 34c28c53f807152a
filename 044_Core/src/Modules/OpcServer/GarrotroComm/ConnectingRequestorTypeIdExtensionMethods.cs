/*
 * Converts a ConnectingRequestorTypeId value to uint by way of int.
 */
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer.GarrotroComm
{
	public static class ConnectingRequestorTypeIdExtensionMethods
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static uint Value(this ConnectingRequestorTypeId typeId)
		{
			// In an unchecked context a negative underlying value wraps, so -1 becomes 4294967295.
			return (uint)(int)typeId;
		}
	}
}

/*
 * Holds a reference value with its Max and Min bounds, Scale and Unit as public fields; nothing
 * checks that Min is below Max.
 */
using System.Runtime.CompilerServices;

namespace Core.Modules.OpcServer.GarrotroComm
{
	internal class CachedActiveReference
	{
		public uint Max;

		public uint Min;

		public uint Reference;

		public ushort Scale;

		public ushort Unit;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CachedActiveReference()
		{
		}
	}
}

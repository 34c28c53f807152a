/*
 * Holds one OPC item read result: value, timestamp, client handle, quality and error code.
 */
using System;

namespace Core.Modules.OpcServer.Wrapper
{
	public struct ItemState
	{
		public Object Value;
		public DateTime TimeStamp;
		public int ClientHandle;
		public Int16 Quality;
		public int Error;
	}
}

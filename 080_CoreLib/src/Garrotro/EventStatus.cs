/*
 * Holds UInt16 status codes for events as constants, starting at 0 for no status; the private
 * constructor keeps the class from being instantiated.
 */
using System;

namespace Core.Lib.Garrotro
{
    public sealed class EventStatus
    {
        public const UInt16 NoStatus = 0;
        public const UInt16 Activated = 1;
        public const UInt16 Deactivated = 2;
        public const UInt16 FaultReset = 3;

        private EventStatus()
        {
        }
    }
}

/*
 * Holds UInt16 event type codes from 1 to 7 as constants; the private constructor leaves the class
 * usable only for reaching these values.
 */
using System;

namespace Core.Lib.Garrotro
{
    public sealed class EventType
    {
        public const UInt16 Secondary_Fault = 1;
        public const UInt16 Warning = 2;
        public const UInt16 Pure_Event = 3;

        /// <summary>
        /// Codes 4 to 6 repeat the names of codes 1 to 3 with a User_ prefix.
        /// </summary>
        public const UInt16 User_Secondary_Fault = 4;
        public const UInt16 User_Warning = 5;
        public const UInt16 User_Pure_Event = 6;

        public const UInt16 Fault_Reset = 7;

        private EventType()
        {
        }
    }
}

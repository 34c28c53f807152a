/*
 * Wraps a drive and the fault logger it supplies: construction starts the logger updating and
 * relays its Updated event, while reading, clearing and resetting pass straight to the logger or
 * drive.
 */
using Core.Lib.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Core.Modules.FaultLogger
{
    [Guid("46B69C75-04E0-4C92-9C23-D5CE66F7546F")]
    public class FaultLoggerController
    {
        private readonly Core.Lib.BaseClass.FaultLogger faultLogger_;
        private IDeviceDrive drive_;
        /// <summary>
        /// The empty default handler lets Updated be raised without a null check.
        /// </summary>
        public event Action Updated = delegate { };

        public bool IsFault => drive_.IsFault;

        public FaultLoggerController(IDeviceDrive opcDrive)
        {
            drive_ = opcDrive;
            // The cast throws if the returned logger is not this FaultLogger type.
            faultLogger_ = (Core.Lib.BaseClass.FaultLogger)opcDrive.GetFaultLogger();

            faultLogger_.StartUpdating();

            faultLogger_.Updated += () => Updated();
        }

        public void Clear() => faultLogger_.Clear();

        public IList<Core.Lib.BaseClass.FaultLogMessage> ReadMessages()
        {
            return faultLogger_.GetMessages();
        }

        public void Reset() => drive_.Reset();
    }
}

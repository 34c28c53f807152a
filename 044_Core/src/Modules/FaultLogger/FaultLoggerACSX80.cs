/*
 * Connects an ACSx80 OPC drive to the base fault logger. Messages are read from the drive's fault
 * and event log, and each entry's aux code gets a description from the shared ACSx80_FSO_AuxCodes
 * parser when one is found. Updating rereads the whole log, and cancelling passes the request on
 * to the drive.
 */
using Core.Lib.BaseClass;
using Core.Modules.OpcServer.Wrapper;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Core.Modules.FaultLogger
{
    public class FaultLoggerACSX80 : Lib.BaseClass.FaultLogger
    {
        private readonly OpcDriveACSX80 _drive;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public override event Action Updated = delegate { };

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FaultLoggerACSX80(OpcDriveACSX80 drive)
            : base()
        {
            _drive = drive;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void CancelReading()
        {
            _drive.CancelReadFaultAndEventLog();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Clear()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<FaultLogMessage> GetMessages()
        {
            var list = _drive.ReadFaultAndEventLog();
            FSO_AuxCodeDescription desc = null;
            var parser = ACSx80_FSO_AuxCodes.Instance;
            DriveProperties p = null;
            // Drive properties stay null when the drive has no parameter source, and that null is
            // passed on to the parser.
            if (null != _drive && null != _drive.GetParameterSource())
                p = _drive.GetParameterSource().DriveProperties;

            foreach (var l in list)
            {
                desc = parser.GetDescription(p, l.Fault, l.AuxCode);
                // Entries with no matching description keep their existing AuxCodeInfo.
                if (null != desc)
                    l.AuxCodeInfo = desc.ToString();
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IList<FaultLogMessage> UpdateMessages()
        {
            var list = GetMessages();
            return list;
        }
    }
}

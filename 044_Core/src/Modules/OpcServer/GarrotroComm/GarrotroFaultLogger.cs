/*
 * Adapts a drive's fault and event log to the shared fault logger base class. Reading pulls the
 * whole log from the drive, then adds to each entry an aux-code description looked up from the
 * drive's properties, fault and aux code. Clearing does nothing.
 */
using Core.Lib.BaseClass;
using Core.Modules.FaultLogger;
using System;
using System.Collections.Generic;

namespace Core.Modules.OpcServer.GarrotroComm
{
    public class GarrotroFaultLogger : Core.Lib.BaseClass.FaultLogger
    {
        #region Events
        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public override event Action Updated = delegate { };
        #endregion

        #region Fields
        private readonly GarrotroDrive _drive;
        #endregion

        #region Properties
        #endregion

        #region Constructors
        public GarrotroFaultLogger(GarrotroDrive drive)
        {
            _drive = drive;
        }
        #endregion

        #region Public Methods
        public override void CancelReading()
        {
            _drive.CancelReadFaultAndEventLog();
        }

        public override void Clear()
        {
        }

        public override IList<FaultLogMessage> GetMessages()
        {
            List<FaultLogMessage> faultLogMessages = _drive.ReadFaultAndEventLog();
            // Null when the drive has no parameter source; the lookup still runs with it.
            DriveProperties driveProperties = _drive?.GetParameterSource()?.DriveProperties;
            IFSOAuxCodesParser auxCodesParser = ACSx80_FSO_AuxCodes.Instance;
            foreach (var message in faultLogMessages){
                FSO_AuxCodeDescription tempAuxInfo = auxCodesParser.GetDescription(driveProperties, message.Fault, message.AuxCode);
                // Entries without a matching description keep their existing AuxCodeInfo.
                if (tempAuxInfo != null){
                    message.AuxCodeInfo = tempAuxInfo.ToString();
                }
            }
            return faultLogMessages;
        }

        /// <summary>
        /// Re-reads the full log rather than fetching only new entries.
        /// </summary>
        public override IList<FaultLogMessage> UpdateMessages()
        {
            return GetMessages();
        }
        #endregion
    }
}

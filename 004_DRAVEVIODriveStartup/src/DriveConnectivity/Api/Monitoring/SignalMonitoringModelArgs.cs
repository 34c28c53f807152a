/*
 * Event arguments carrying signal monitoring models keyed by string. The constructor stores the
 * caller's dictionary reference, so later changes to that dictionary show through Values.
 */
using System;
using System.Collections.Generic;


namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    public class SignalMonitoringModelArgs : EventArgs
    {
        #region Constructor

        public SignalMonitoringModelArgs( Dictionary<string, SignalMonitoringModel> values )
        {
            Values = values;
        }

        #endregion Constructor

        #region Properties

        public virtual Dictionary<string, SignalMonitoringModel> Values { get; private set; }

        #endregion Properties
    }
}

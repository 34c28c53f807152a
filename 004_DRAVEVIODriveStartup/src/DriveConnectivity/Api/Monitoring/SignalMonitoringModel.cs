/*
 * Groups the sample values recorded for one signal address. The list starts empty and stays
 * mutable, so callers append samples to it directly.
 */
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    public class SignalMonitoringModel
    {
        #region Constructor

        public SignalMonitoringModel( string address )
        {
            Address = address;
            Values = new List<SampleValue>();
        }

        #endregion Constructor

        #region Properties

        public virtual string Address { get; private set; }

        public virtual List<SampleValue> Values { get; private set; }

        #endregion Properties
    }
}

/*
 * Event data carrying an IParameter; Parameter has a public setter, so any handler may replace it
 * after construction.
 */
using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Parameters
{
    public class ParameterEventArgs : EventArgs
    {
        public ParameterEventArgs(DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParameter parameter)
        {
            Parameter = parameter;
        }

        public DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters.IParameter Parameter { get; set; }
    }
}

using DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters
{
    /// <summary>
    /// Observes parameter items in the background and reports value changes; dispose it to stop
    /// listening.
    /// </summary>
    public interface IActualParametersListener : IDisposable
    {
        /// <summary>
        /// Invoked after a parameter item value is changed 
        /// </summary>
        event Action<BaseParameterItem, FormattedValue> Changed;

        /// <summary>
        /// Returns if there is a running background task which observes connection change of parameter items 
        /// </summary>
        bool IsListening { get; }

        /// <summary>
        /// Stops the background task and clears observable collection
        /// </summary>
        void Clear();

        /// <summary>
        /// Initializes the connectivity status for ParameterItems and 
        /// add signal to them if the drive is connected
        /// </summary>
        /// <param name="parameters"></param>
        void Listen(IEnumerable<BaseParameterItem> parameters);
    }
}

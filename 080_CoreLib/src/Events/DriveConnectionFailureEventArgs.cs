#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseDriveConnectionFailureEvent.
    /// Note:  There is no state in this class so it is technically not needed, 
    /// but it is being implemented in case this might change in the future.
    /// </summary>
    public class DriveConnectionFailureEventArgs : EventArgs
    {
        #region Constructors
        /// <summary>
        /// Simple constructor for data.
        /// </summary>
        public DriveConnectionFailureEventArgs()
        {
        }
        #endregion   // Constructors
    }   // End: DriveConnectionFailureEventArgs
}

#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseDriveStateChangedEvent.
    /// </summary>
    public class DriveStateChangedEventArgs : EventArgs
    {
        #region Public Resources
        /// <summary>
        /// Public storage for IsInValidState
        /// </summary>
        public bool IsInValidState;

        /// <summary>
        /// Public storage for Item
        /// </summary>
        public RaisedItem Item;
        #endregion  // Public Resources

        #region Constructors
        /// <summary>
        /// Simple constructor.
        /// </summary>
        public DriveStateChangedEventArgs()
            : base()
        {
        }
        #endregion  // Constructors

    }   // End: DriveStateChangedEventArgs
}

#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseDriveItemChangedEvent.
    /// </summary>
    public class DriveItemChangedEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// Private storage for Item
        /// </summary>
        private readonly RaisedItem _Item;
        #endregion   // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor for data.
        /// </summary>
        /// <param name="item">The raised item.</param>
        public DriveItemChangedEventArgs( RaisedItem item )
           : base()
        {
            // The item reference is stored as given with no copy, so later changes to the
            // RaisedItem are visible through this event.
            _Item = item;
        }
        #endregion   // Constructors

        #region Public Properties
        /// <summary>
        /// The item raising the event.
        /// </summary>
        public RaisedItem Item
        {
            get { return _Item; }
        }
        #endregion  // Public Properties
    }   // End: DriveItemChangedEventArgs
}

#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseCanActiveDriveChangeEvent.
    /// </summary>
    public class CanActiveDriveChangeEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// Private storage for ActiveDrive.
        /// </summary>
        private readonly IActiveDrive _ActiveDrive;

        /// <summary>
        /// Private storage for whether the drive can be changed.
        /// </summary>
        private bool _CanDriveBeChanged;
        #endregion  // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor for data.
        /// </summary>
        /// <param name="activeDrive">The active drive before any changes would be made.</param>
        public CanActiveDriveChangeEventArgs( IActiveDrive activeDrive )
            : base()
        {
            _ActiveDrive = activeDrive;
            // Starts true so that a change is allowed unless some subscriber objects. The
            // publisher should read CanDriveBeChanged only after all subscribers have run.
            _CanDriveBeChanged = true;
        }
        #endregion  // Constructors

        #region Public Properties
        /// <summary>
        /// The current active drive.
        /// </summary>
        public IActiveDrive ActiveDrive
        {
            get { return _ActiveDrive; }
        }

        /// <summary>
        /// Public storage for whether the drive can be changed.  
        /// Starts out true.  Subscribers of the RaiseCanActiveDriveChangeEvent
        /// should use the DenyDriveChange method to block drive changes.
        /// </summary>
        public bool CanDriveBeChanged
        {
            // There is no setter, so once any subscriber denies the change no later subscriber can
            // turn it back to true. One denial therefore vetoes the change.
            get { return _CanDriveBeChanged; }
        }
        #endregion  // Public Properties

        #region Public Methods
        /// <summary>
        /// Set CanDriveBeChanged to false when subscribing code wishes
        /// to block drive changes.
        /// </summary>
        public void DenyDriveChange()
        {
            // Calling this more than once has no further effect.
            _CanDriveBeChanged = false;
        }
        #endregion  // Public Methods
    }   // End: CanActiveDriveChangeEventArgs
}

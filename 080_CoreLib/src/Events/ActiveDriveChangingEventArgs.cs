#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

using Core.Lib.Interface;
using Core.Lib.BaseClass;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseActiveDriveChangingEvent.
    /// </summary>
    public class ActiveDriveChangingEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// private storage for NewActiveDrive
        /// </summary>
        private readonly IActiveDrive _NewActiveDrive;

        /// <summary>
        /// private storage for OldActiveDrive
        /// </summary>
        private readonly IActiveDrive _OldActiveDrive;
        #endregion   // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor for data.
        /// </summary>
        /// <param name="oldActiveDrive">The old active drive.</param>
        /// <param name="newActiveDrive">The new active drive.</param>
        public ActiveDriveChangingEventArgs( IActiveDrive oldActiveDrive, IActiveDrive newActiveDrive )
           : base()
        {
            // Both drives are stored as given with no null check, so a subscriber may receive null
            // for either when there was no previous drive or no drive is being selected.
            _NewActiveDrive = newActiveDrive;
            _OldActiveDrive = oldActiveDrive;
        }
        #endregion   // Constructors

        #region Public Properties
        /// <summary>
        /// The new active drive.
        /// </summary>
        public IActiveDrive NewActiveDrive
        {
            // Read-only after construction, so every subscriber of one publish sees the same pair
            // of drives.
            get { return _NewActiveDrive; }
        }

        /// <summary>
        /// The old active drive.
        /// </summary>
        public IActiveDrive OldActiveDrive
        {
            // The same instance held by the publisher is returned, so subscribers share it rather
            // than a snapshot taken at publish time.
            get { return _OldActiveDrive; }
        }
        #endregion  // Public Properties
    }   // End: ActiveDriveChangingEventArgs
}

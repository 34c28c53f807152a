#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Specialized class for the RaiseActiveDriveControlBlockEvent.
    /// Includes a bool to indicate whether the subscribing code should
    /// block control of the active drive through the ActiveDriveList
    /// MPVSingleton methods or not.
    /// </summary>
    public class ActiveDriveControlBlockEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// Private storage for BlockControl
        /// </summary>
        private bool _BlockControl;
        #endregion  // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor.
        /// </summary>
        public ActiveDriveControlBlockEventArgs()
           : base()
        {
        }
        #endregion  // Constructors

        #region Public Properties
        /// <summary>
        /// Bool to indicate whether all control of the active drive
        /// should be blocked or not.
        /// </summary>
        public bool BlockControl
        {
            // Defaults to false, so an instance published without setting this property asks
            // subscribers to lift the block rather than apply it.
            get { return _BlockControl; }
            // Settable after construction, so the publisher must set the value before publishing;
            // a subscriber changing it affects every later subscriber that reads the same
            // instance.
            set { _BlockControl = value; }
        }
        #endregion  // Public Properties
    }   // End: ActiveDriveControlBlockEventArgs
}

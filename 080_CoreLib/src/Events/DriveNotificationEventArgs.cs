#region Using

using System;
using System.Windows;
using System.Windows.Controls;

using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

using Core.Lib.BaseClass;
using Core.Lib.Interface;

#endregion

namespace Core.Lib.Events
{
    /// <summary>
    /// Containing class for the data sent in the RaiseDriveNotificationEvent.
    /// </summary>
    public class DriveNotificationEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// Private storage for Channel
        /// </summary>
        private int _Channel;

        /// <summary>
        /// Private storage for DriveName
        /// </summary>
        private string _DriveName;

        /// <summary>
        /// Private storage for IsConnected
        /// </summary>
        private bool _IsConnected;

        /// <summary>
        /// Private storage for IsBluetoothDrive
        /// </summary>
        private bool _IsBluetoothDrive;

        /// <summary>
        /// Private storage for Node
        /// </summary>
        private int _Node;

        /// <summary>
        /// Private storage for Notification
        /// </summary>
        private DriveNotification _Notification;
        #endregion  // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor.
        /// </summary>
        public DriveNotificationEventArgs()
            : base()
        {
        }
        #endregion  // Constructors

        #region Public Properties
        /// <summary>
        /// The drive channel of the notification.
        /// </summary>
        public int Channel
        {
            // Every field here is settable and starts at its default, such as 0, null or false, so
            // a publisher that omits one sends that default.
            get { return _Channel; }
            set { _Channel = value; }
        }

        /// <summary>
        /// The drive name of the notification.
        /// </summary>
        public string DriveName
        {
            // Null unless the publisher assigns a name, so subscribers should allow for a missing
            // drive name.
            get { return _DriveName; }
            set { _DriveName = value; }
        }

        /// <summary>
        /// True if the drive is on and connected to the RAP; false otherwise.
        /// </summary>
        public bool IsConnected
        {
            // False by default, so a notification sent without setting this property reads as not
            // connected.
            get { return _IsConnected; }
            set { _IsConnected = value; }
        }

        /// <summary>
        /// True if the drive is a Bluetooth drive.
        /// </summary>
        public bool IsBluetoothDrive
        {
            // False by default, so a Bluetooth drive reported without setting this property is
            // treated as not being one.
            get { return _IsBluetoothDrive; }
            set { _IsBluetoothDrive = value; }
        }

        /// <summary>
        /// The node of the drive of the notification.
        /// </summary>
        public int Node
        {
            // A node of 0 cannot be told apart from an unset node.
            get { return _Node; }
            set { _Node = value; }
        }

        /// <summary>
        /// The drive notification.
        /// </summary>
        public DriveNotification Notification
        {
            get { return _Notification; }
            // The instance is passed to each subscriber in turn, so a subscriber that changes a
            // property alters what later subscribers see.
            set { _Notification = value; }
        }
        #endregion  // Public Properties
    }   // End: DriveNotificationEventArgs

}

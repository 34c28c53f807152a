#region Using

using System;
using System.Text; 
using System.Linq;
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
    /// Containing class for the data sent in the RaiseConnectionChangedEvent.
    /// </summary>
    public class ConnectionChangedEventArgs : EventArgs
    {
        #region Private Resources
        /// <summary>
        /// Private storage for Channel
        /// </summary>
        private readonly int _Channel;

        /// <summary>
        /// Private storage for DriveName
        /// </summary>
        private readonly string _DriveName;

        /// <summary>
        /// Private storage for EventType
        /// </summary>
        private readonly ConnectionEventType _EventType;

        /// <summary>
        /// Private storage for IsConnected
        /// </summary>
        private readonly bool _IsConnected;

        /// <summary>
        /// Private storage for Node
        /// </summary>
        private readonly int _Node;
        #endregion  // Private Resources

        #region Constructors
        /// <summary>
        /// Simple constructor.
        /// </summary>
        /// <param name="driveName">The drive name</param>
        /// <param name="channel">The channel</param>
        /// <param name="node">The node</param>
        /// <param name="isConnected">Whether the drive is connected or not</param>
        /// <param name="event">The event</param>
        public ConnectionChangedEventArgs( string driveName, int channel, int node, bool isConnected,
                                           ConnectionEventType @event )
        {
            // All fields are readonly and set only here, so the event describes the connection as
            // it was when it was raised and cannot be altered by a subscriber.
            _Channel = channel;
            _DriveName = driveName;
            _EventType = @event;
            _IsConnected = isConnected;
            _Node = node;
        }
        #endregion  // Constructors

        #region Public Properties
        /// <summary>
        /// The channel the drive is connected to
        /// </summary>
        public int Channel
        {
            get { return _Channel; }
        }

        /// <summary>
        /// The drive name
        /// </summary>
        public string DriveName
        {
            get { return _DriveName; }
        }

        /// <summary>
        /// The event being raised
        /// </summary>
        public ConnectionEventType EventType
        {
            get { return _EventType; }
        }

        /// <summary>
        /// Whether the drive is connected or not at the time this event goes out
        /// </summary>
        public bool IsConnected
        {
            get { return _IsConnected; }
        }

        /// <summary>
        /// The node the drive is connected to
        /// </summary>
        public int Node
        {
            get { return _Node; }
        }
        #endregion  // Public Properties

        #region Public Methods
        /// <summary>
        /// Provides a user friendly display of the class.
        /// </summary>
        /// <returns>The class as a string.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // The order of the appended parts matches the order of the resource format strings.
            // Each format supplies its own separators, since nothing is inserted between appends.
            sb.Append(Core.Lib.Resources.Strings.ConnectionChangedEvent_Title);
            // The drive format receives Environment.NewLine as its second argument, so any line
            // break after the drive name comes from that format string using {1}.
            sb.Append(String.Format(Core.Lib.Resources.Strings.ConnectionChangedEvent_Drive, DriveName, Environment.NewLine));
            sb.Append(String.Format(Core.Lib.Resources.Strings.ConnectionChangedEvent_Channel, Channel));
            sb.Append(String.Format(Core.Lib.Resources.Strings.ConnectionChangedEvent_Node, Node));
            // The enum is formatted by its member name through String.Format, so renaming a
            // ConnectionEventType member changes this text.
            sb.Append(String.Format(Core.Lib.Resources.Strings.ConnectionChangedEvent_EventType, EventType));
            sb.Append(String.Format(Core.Lib.Resources.Strings.ConnectionChangedEvent_IsConnected, IsConnected));

            // The text comes from the current resource culture, so the same event renders
            // differently after a language change.
            return sb.ToString();
        }
        #endregion   // Public Methods
    }   // End: ConnectionChangedEventArgs
}

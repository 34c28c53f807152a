using System;

namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    /// <summary>
    /// Exception thrown by the connection service if the connection failed to set up.
    /// </summary>
    public class ConnectionException : Exception
    {
        /// <summary>
        /// Constructor for a connection exception carrying no specific information.
        /// </summary>
        public ConnectionException() : base()
        {
            // The constructors add nothing beyond the base Exception constructors.
            ;
        }
        /// <summary>
        /// Constructor for a connection carrying a specific message.
        /// </summary>
        /// <param name="message">The specific error message.</param>
        public ConnectionException(string message) : base(message)
        {
            ;
        }
        /// <summary>
        /// Constructor for a connection carrying a specific message and an inner exception.
        /// </summary>
        /// <param name="message">The specific error message.</param>
        /// <param name="innerException">An exception on which this exception is based.</param>
        public ConnectionException(string message, Exception innerException) : base(message, innerException)
        {
            // Keep the inner exception so the original cause of a failed setup stays reachable.
            ;
        }
    }

    /// <summary>
    /// A connection exception that indicates a lost connection. It holds a property indicating the type of the channel.
    /// </summary>
    public class ConnectionLostException : ConnectionException
    {
        public ConnectionLostException(string channelType) : base(channelType)
        {
            ChannelType = channelType;
        }

        /// <summary>
        /// The private setter means ChannelType can be set only inside this class, by the
        /// constructor.
        /// </summary>
        public virtual string ChannelType { get; private set; }
    }
}

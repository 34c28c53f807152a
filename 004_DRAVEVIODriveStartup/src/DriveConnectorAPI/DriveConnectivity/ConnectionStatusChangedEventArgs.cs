/*
 * Event data carrying a connection status message; IsEmpty is true when that message is null or an
 * empty string.
 */
namespace DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity
{
    using System;

    public class ConnectionStatusChangedEventArgs : EventArgs
    {
        public ConnectionStatusChangedEventArgs(string message)
        {
            this.Message = message;
        }

        public virtual bool IsEmpty
        {
            get
            {
                // A message of only whitespace counts as not empty.
                return string.IsNullOrEmpty(this.Message);
            }
        }

        public virtual string Message { get; private set; }
    }
}

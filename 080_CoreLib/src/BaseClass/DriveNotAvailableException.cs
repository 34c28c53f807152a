/*
 * Exception that carries the channel and drive node of a drive that could not be reached, along
 * with its message and an optional inner exception. Both values are fixed at construction and
 * exposed read-only.
 */
using System;

namespace Core.Lib.BaseClass
{
    public class DriveNotAvailableException : Exception
    {
        private readonly int _channel;
        private readonly int _drivenode;

        public DriveNotAvailableException(int channel, int drivenode, string message) : base(message)
        {
            _channel = channel;
            _drivenode = drivenode;
        }

        public DriveNotAvailableException(int channel, int drivenode, string message, Exception innerException) :
            base(message, innerException)
        {
            _channel = channel;
            _drivenode = drivenode;
        }

        public int Channel
        {
            get { return _channel; }
        }

        public int Drivenode
        {
            get { return _drivenode; }
        }
    }
}

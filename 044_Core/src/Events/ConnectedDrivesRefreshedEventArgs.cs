/*
 * Event data holding a drive count fixed at construction; the property only reads it.
 */
using System;

namespace Core.Events
{
    public class ConnectedDrivesRefreshedEventArgs : EventArgs
    {
        private readonly int _drivesCount;

        public ConnectedDrivesRefreshedEventArgs(int drivesCount)
        {
            _drivesCount = drivesCount;
        }
        public int DrivesCount => _drivesCount;
    }
}

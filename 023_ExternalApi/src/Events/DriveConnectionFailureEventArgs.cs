/*
 * Carries no data. The explicit cast from the Core.Lib args of the same name yields null for null
 * and otherwise a new empty instance.
 */
using Core.Lib.Events;
using System;

namespace ExternalApi.Events
{
    public class DriveConnectionFailureEventArgs : EventArgs
    {
        public static explicit operator DriveConnectionFailureEventArgs(Core.Lib.Events.DriveConnectionFailureEventArgs args) =>
            args is null ?
                (DriveConnectionFailureEventArgs)null :
                new DriveConnectionFailureEventArgs();

        public DriveConnectionFailureEventArgs()
        {
        }
    }
}

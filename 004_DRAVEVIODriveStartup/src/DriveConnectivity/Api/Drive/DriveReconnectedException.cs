/*
 * Plain exception that carries only a message supplied by the caller.
 */
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    public class DriveReconnectedException : Exception
    {
            public DriveReconnectedException(string message) : base(message)
            {
            }
        }
}

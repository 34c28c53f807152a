/*
 * Plain exception type that only passes its message to the base Exception.
 */
using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive
{
    public class NoDriveFoundException : Exception
    {
        public NoDriveFoundException(string message) : base(message)
        {
        }
        }
}

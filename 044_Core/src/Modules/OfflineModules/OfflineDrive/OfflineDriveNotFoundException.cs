/*
 * An exception that carries a drive name along with its message; the name is stored as given, null
 * included, and cannot change after construction.
 */
using System;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public class OfflineDriveNotFoundException : Exception
    {
        private readonly string drivename;

        public OfflineDriveNotFoundException(string drivename, string message)
            :base(message)
        {
            this.drivename = drivename;
        }
        
        /// <summary>
        /// Keeps the causing exception as InnerException so the underlying failure stays visible.
        /// </summary>
        public OfflineDriveNotFoundException(string drivename, string message, Exception innerException) 
            : base(message, innerException)
        {
            this.drivename = drivename;
        }

        public string Drivename
        {
            get { return this.drivename; }
        }
    }
}

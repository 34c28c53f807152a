/*
 * An exception type that pairs a message with the drive name it concerns; the name is read-only
 * and exposed through Drivename.
 */
using System;

namespace Core.Modules.OfflineModules.OfflineDrive
{
    public class OfflineSourceNotFoundException : Exception
    {
        private readonly string drivename;
        public OfflineSourceNotFoundException(string drivename, string message)
            : base(message)
        {
            this.drivename = drivename;
        }

        /// <summary>
        /// Wraps an underlying exception as InnerException while recording the drive name the same
        /// way as the two-argument form.
        /// </summary>
        public OfflineSourceNotFoundException(string drivename, string message, Exception innerException)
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

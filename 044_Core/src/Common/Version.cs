/*
 * Provides one lazily created instance that carries a fixed level and its own creation time, reads
 * the build version and OS description when asked, and serializes four of these values by name.
 * The instance is built on the first read of Instance, and later reads return that same object.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Core.Lib.Utils;

namespace Core.Common
{
    public sealed class Version : ISerializable
    {
        private static Version _instance;
        private DateTime creationTime;
        private string level;

        private Version()
        {
            DCLevel = "5.0";
            CreationTime = DateTime.Now;
        }

        public static Version Instance => _instance ?? (_instance = new Version());

        public DateTime CreationTime
        {
            get { return creationTime; }
            set { creationTime = value; }
        }

        public string DCLevel
        {
            get { return level; }
            set { level = value; }
        }

        public string DCVersion
        {
            get { return Helpers.VersionInformation.ToString(); }
            // The setter discards its value, so DCVersion always comes from
            // Helpers.VersionInformation.
            set { }
        }

        /// <summary>
        /// With level 5.0 and a build text B, this yields "5.0(build B)".
        /// </summary>
        public string DCVersionString => DCLevel + "(build " + DCVersion + ")";

        public string OSSP => Environment.OSVersion.ServicePack;

        public string OSVersion
        {
            get { return Environment.OSVersion.ToString(); }
            set { }
        }

        #region ISerializable Members

        /// <summary>
        /// Writes only level, build version, OS version and creation time; OSSP is not serialized.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("DCLevel", DCLevel);
            info.AddValue("DCVersion", DCVersion);
            info.AddValue("OSVersion", OSVersion);
            info.AddValue("CreationTime", CreationTime);
        }

        #endregion ISerializable Members
    }
}

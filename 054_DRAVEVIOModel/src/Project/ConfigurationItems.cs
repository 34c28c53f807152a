using System;

namespace DRAVEVIO.Model.Project
{
    /// <summary>
    /// Definition of predefined configuration items.
    /// </summary>
    public static class ConfigurationItems
    {
        /// <summary>
        /// The type of board
        /// </summary>
        public const string BoardType = "BoardType";

        /// <summary>
        /// The name of the channel
        /// </summary>
        public const string ChannelName = "ChannelName";
       
        /// <summary>
        /// The number of the channel
        /// </summary>
        public const string ChannelNumber = "ChannelNumber";

        /// <summary>
        /// Drive IDs string of the communicated drive
        /// </summary>
        public const string DongleIdsKey = "DongleIds";

        /// <summary>
        /// The serial number of the board
        /// </summary>
        public const string Identyfier = "Identyfier";

        /// <summary>
        /// The node number of the board
        /// </summary>
        public const string NodeNumber = "NodeNumber";

        /// <summary>
        /// The endpoint address of the drive
        /// </summary>
        public const string OpcAddresses = "OpcAddresses";

        /// <summary>
        /// The version of the package, (i.e. B, C, D, ...)
        /// </summary>
        public const string PackageVersion = "Package.Version";

        /// <summary>
        /// The project name
        /// </summary>
        public const string ProjectName = "projName";

        /// <summary>
        /// The version of the drive's firmware.
        /// </summary>
        public const string SoftwareVersion = "Software.Version";


        /// <summary>
        /// The user is authenticated or not.
        /// </summary>
        public const string CFRUserAuthenticated = "CFRUserAuthenticated";
    }
}

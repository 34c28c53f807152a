using System.Collections.Generic;

using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity
{
    /// <summary>
    /// Browses the drive parameters.
    /// </summary>
    public interface IGroupBrowser
    {
        #region Events
        /// <summary>
        /// Occurs when IsAccessible property is changed.
        /// </summary>
        event System.Action AccessibilityChanged;
        #endregion Events

        #region Properties
        /// <summary>
        /// Gets a value indicating whether groups are accesible.
        /// </summary>
        /// <value>
        /// true if groups are accesible.
        /// </value>
        bool IsAccessible { get; }

        #endregion

        #region Public methods

        /// <summary>
        /// Browses my groups.
        /// </summary>
        /// <returns>Collection of My Groups</returns>
        string[] Browse();

        /// <summary>
        /// Browses the channel.
        /// </summary>
        /// <param name="channelName">Name of the channel.</param>
        /// <returns>
        /// Array of groups names for specific channel.
        /// </returns>
        string[] BrowseChannel(string channelName);

        /// <summary>
        /// Browses the group.
        /// </summary>
        /// <param name="channelName">Name of the channel.</param>
        /// <param name="groupName">Name of the group.</param>
        /// <param name="downloadParamDefinition">if set to <c>true</c> [download param definition].</param>
        /// <returns>
        /// Enumerable of parameters from specified channel and group of the DriveFamily.
        /// </returns>
        IEnumerable<IParameter> BrowseGroup(string channelName, string groupName, bool downloadParamDefinition);

        #endregion
    }
}

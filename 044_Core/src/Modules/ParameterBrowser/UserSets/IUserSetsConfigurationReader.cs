using Core.Lib.BaseClass;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets {
    /// <summary>
    /// Defines methods to read configuration of one or more User Sets, required for further parameters parsing.
    /// </summary>
    public interface IUserSetsConfigurationReader {
        /// <summary>
        /// <b>Optional</b>, gets the unique prefix used for internal user set files.
        /// E.g: can be used for ACSM1 if the physical file name is different then the common one.
        /// </summary>
        string InternalUserSetFilePrefix { get; }

        /// <summary>
        /// Tells if drive does support user sets.
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        bool AreUserSetsSupported( DriveProperties driveProperties );

        /// <summary>
        /// Gets current (active) user set value.
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        /// <returns>Current active user set value.</returns>
        int GetActiveUserSetValue(DriveProperties driveProperties, int userSetPosition);

        /// <summary>
        /// Gets number of defined user sets.
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        /// <returns>Number of defined user sets.</returns>
        int GetDefinedUserSetsCount( DriveProperties driveProperties );

        /// <summary>
        /// Gets a user set file name for a given position used for external Drivetune user sets (physical files).
        /// </summary>
        /// <param name="index">The user set position.</param>
        /// <returns>The external user set file name.</returns>
        string GetExternalUserSetFileName(int index);

        /// <summary>
        /// If supported, gets the load user set value.
        /// </summary>
        /// <param name="driveProperties">Drive properties.</param>
        /// <returns>User set value to load.</returns>
        int GetLoadUserSetValue(DriveProperties driveProperties, int userSetPosition);

        /// <summary>
        /// Gets value to save default user set (user set index equal to 0).
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        /// <returns>Value of default user set.</returns>
        int GetSaveUserSetValue(DriveProperties driveProperties, int userSetPosition);

        /// <summary>
        /// Gets the value to set for saving
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        /// <returns>Actual save command.</returns>
        int GetSavingValue(DriveProperties driveProperties);

        /// <summary>
        /// Gets unsupported groups used for particular firmware version. If defined, groups are ignored when loading user sets.
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        /// <returns>Numbers of groups which are not supported under current firmware. </returns>
        List<int> GetUnsupportedGroups(DriveProperties driveProperties);

        /// <summary>
        /// Gets unsupported parameters used for particular firmware version. If defined, parameters are ignored when loading user sets.
        /// </summary>
        /// <param name="driveProperties">Drive properties object.</param>
        /// <returns>Numbers of parameters which are not supported under current firmware. </returns>
        List<(int Group, int Id)> GetUnsupportedParameters(DriveProperties driveProperties);

        /// <summary>
        /// Gets user set file name for a given position.
        /// </summary>
        /// <param name="index">The user set position on the list</param>
        /// <returns>User set file name.</returns>
        string GetUserSetFileName(int index);

        /// <summary>
        /// If supported, gets the load/save parameter address.
        /// </summary>
        /// <param name="driveProperties">Drive properties.</param>
        /// <returns>Load/save parameter address.</returns>
        (int Group, int Id)? GetUserSetLoadSaveParameter(DriveProperties driveProperties);

        /// <summary>
        /// If supported, gets user set status parameter value.
        /// </summary>
        /// <param name="driveProperties">Drive properties.</param>
        /// <returns>User set status parameter value.</returns>
        (int Group, int Id)? GetUserSetStatusParameter(DriveProperties driveProperties);
    }
}

using Core.Backup;
using Core.Lib.Interface;

using System;
using System.Collections.Generic;
using System.IO.Abstractions;

namespace Core.Modules.ParameterBrowser.UserSets {
    /// <summary>
    /// Wraps the chosen parameter source in a more convenient way so
    /// details like online/offline are hidden.
    /// </summary>
    public interface IMasterParametersSource : IDisposable
    {
        /// <summary>
        /// Gets the master drive properties.
        /// </summary>
        Lib.BaseClass.DriveProperties DriveProperties { get; }

        /// <summary>
        /// Gets a user friendly identifier of the source.
        /// </summary>
        string Identifier { get; }
        
        /// <summary>
        /// Gets a value determining whether master is connected.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the maximum user sets count.
        /// </summary>
        int MaxUserSetsCount { get; }

        /// <summary>
        /// Gets the source name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the parameter source used by the parameter browser.
        /// </summary>
        IDriveParameterSource ParameterSource { get; }

        /// <summary>
        /// Gets the all user set files for further removal.
        /// </summary>
        /// <returns></returns>
        List<BackupFileItem> GetAllBackupFiles();

        /// <summary>
        /// Determines whether the given user set file exists and is empty.
        /// </summary>
        /// <param name="userSetFileName">The full path of the used set file.</param>
        /// <returns>True if empty, otherwise false.</returns>
        bool IsUserSetEmpty(string userSetFileName);

        /// <summary>
        /// Reads the saved user set.
        /// </summary>
        /// <param name="userSetFileName">The user set file to be read.</param>
        /// <returns>The byte collection or null in case of failure.</returns>
        byte[] ReadUserSet(string userSetFileName);

        /// <summary>
        /// Resets the internal user set file.
        /// </summary>
        /// <param name="index">The index of the target user set.</param>
        bool ResetUserSet(int index);

        /// <summary>
        /// Writes the saved user set.
        /// </summary>
        /// <param name="userSetFileName">The user set file to save into.</param>
        /// <param name="content">The user set content.</param>
        bool WriteUserSet(string userSetFileName, byte[] content);
    }

    /// <summary>
    /// The master parameters source factory interface.
    /// </summary>
    public interface IMasterParametersSourceFactory 
    {
        /// <summary>
        /// Creates online instance.
        /// </summary>
        /// <param name="identifier">The drive serialn umber.</param>
        /// <param name="channel">The channel index.</param>
        /// <param name="node">The node index.</param>
        /// <returns>The <see cref="IMasterParametersSource"/> implementation.</returns>
        IMasterParametersSource Create(string identifier, int channel, int node);

        /// <summary>
        /// Creates offline instance.
        /// </summary>
        /// <param name="driveParameterSource">The parameter source to create </param>
        /// <param name="path">The path the master parameter file in case the parameter source is drive configuration file.</param>
        /// <returns>The <see cref="IMasterParametersSource"/> implementation.</returns>
        IMasterParametersSource Create(IDriveParameterSource driveParameterSource, string path);

        /// <summary>
        /// Creates empty instance.
        /// </summary>
        /// <returns>The empty <see cref="IMasterParametersSource"/> implementation.</returns>
        IMasterParametersSource CreateEmpty();
    }
}

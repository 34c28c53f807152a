using ExternalApi.Events;
using System;
using System.Collections.Generic;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// Parameter data of one drive or file. GroupList is created without loaded parameters, so each
    /// group must be loaded before its ParameterList is read. GetParameterName returns an empty
    /// string when nothing is found, and GetParameterViewModel returns null, so check both results.
    /// Disposing releases the source, and parameter view models point back to it through
    /// ParentParameterSource.
    /// </summary>
    public interface IDriveParameterSource : IDisposable
    {
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Checksum as a byte array. Compare the contents, not the array references.
        /// </summary>
        byte[] CheckSum { get; }

        IDriveProperties DriveProperties { get; }

        /// <summary>
        /// Gets contains ParameterGroups of current drive
        /// Parameters are not loaded on create.
        /// </summary>
        /// <value>
        /// The parameter groups.
        /// </value>
        List<IDriveParameterGroup> GroupList { get; }

        /// <summary>
        /// Gets a list of bit names for a specific parameter
        /// </summary>
        /// <param name="group">The group index.</param>
        /// <param name="index">The parameter index</param>
        /// <returns>collection of names</returns>
        List<string> GetParameterBitNames(int group, int index);

        /// <summary>
        /// Gets the name of a parameter.
        /// </summary>
        /// <param name="group">The group index.</param>
        /// <param name="index">The parameter index</param>
        /// <returns>the parameter name or an empty string</returns>
        string GetParameterName(int group, int index);

        /// <summary>
        /// Creates parameter with given parameter address
        /// </summary>
        /// <param name="group">group address</param>
        /// <param name="index">index address</param>
        /// <returns>parameter view model on success, null otherwise</returns>
        IParameterViewModel GetParameterViewModel(int group, int index);

        /// <summary>
        /// Unlike GetParameterViewModel, this takes an explicit drive address together with the
        /// group and index.
        /// </summary>
        IParameterViewModel GetParameterViewModelSingle(string driveAddr, int group, int index);
    }
}

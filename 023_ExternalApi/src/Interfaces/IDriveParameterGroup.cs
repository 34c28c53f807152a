using System.Collections.Generic;

namespace ExternalApi.Interfaces
{
    /// <summary>
    /// One group of parameters within a parameter source. ParameterList is filled by LoadParameters
    /// or LoadParametersSynch, and IsLoading reports a load still running. Read the list only once
    /// loading is done. LoadParametersSynch reads every value and info before returning, so it
    /// blocks the caller for the whole read. Use it for backup and restore, not for routine
    /// display.
    /// </summary>
    public interface IDriveParameterGroup
    {
        /// <summary>
        /// Index of the group
        /// </summary>
        int Index { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is loading.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is loading; otherwise, <c>false</c>.
        /// </value>
        bool IsLoading { get; }

        /// <summary>
        /// Name of the group
        /// </summary>
        string Name { get; }

        /// <summary>
        /// List of parameters which belong to this group
        /// </summary>
        List<IParameterViewModel> ParameterList { get; }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="driveAddr">The drive addr.</param>
        /// <param name="group">The group.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        IParameterViewModel GetParameter(string driveAddr, int group, int index);

        /// <summary>
        /// Loads the parameters.
        /// </summary>
        /// <param name="noUpdate">if set to <c>true</c> [no update].</param>
        /// <returns></returns>
        bool LoadParameters(bool noUpdate = false);

        /// <summary>
        /// Loads the parameters used for backup and restore
        /// This method will retrieve all parameter values and infos synchronously, use with care.
        /// Primary usage is for drive restore. This method is faster than performing a LoadParameters followed by UpdateParameter.
        /// </summary>
        /// <returns></returns>
        bool LoadParametersSynch();
    }
}

using Core.Events;
using Core.Lib.BaseClass;
using Core.Lib.Events;

using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets {
    /// <summary>
    /// Wraps the chosen parameter source in a more convenient way so
    /// details like online/offline are hidden.
    /// </summary>
    public interface IUserSetParametersSource : IDisposable
    {
        /// <summary>
        /// The source connection status was changed.
        /// </summary>
        event EventHandler<ConnectionChangedEventArgs> ConnectionChanged;

        /// <summary>
        /// Gets a value determining whether this parameter source was
        /// loaded at least once.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Gets the user set index represented by this source.
        /// </summary>
        int UserSetIndex { get; }

        /// <summary>
        /// Clears parameters from the given group.
        /// </summary>
        /// <param name="groupIndex">The target group index.</param>
        void ClearParameters(int groupIndex);

        /// <summary>
        /// Gets the parameters from the given group.
        /// </summary>
        /// <param name="groupIndex">The zero based index of the target group.</param>
        /// <returns>The parameter collection.</returns>
        List<ParameterViewModel> GetParameters(int groupIndex);

        /// <summary>
        /// Performs the initialization with the given <see cref="ParameterBrowserState"/> instance.
        /// </summary>
        /// <param name="onlySaved">Determines whether only saved parameters must be specified.</param>
        void Initialize( bool onlySaved );

        /// <summary>
        /// Loads all parameters into the view model collection.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool LoadParameters();

        /// <summary>
        /// Load the target parameter group.
        /// </summary>
        /// <param name="groupIndex">The zero based index of the target group.</param>
        void LoadParameters(int groupIndex);

        /// <summary>
        /// Loads all user sets into the view model collection.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool LoadUserSets();

        /// <summary>
        /// Loads user set for copy.
        /// </summary>
        bool LoadUserSets(int sourceUserSetIndex);

        /// <summary>
        /// Loads user set for copy from specified virtual drive.
        /// </summary>
        /// <param name="sourceUserSetIndex"></param>
        /// <returns></returns>
        bool LoadUserSetsFromVirtual(int sourceUserSetIndex);

        /// <summary>
        /// Resets ActiveValue to default state or downloads it if possible.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool ResetDefaultState();

        /// <summary>
        /// Saves all parameters from the view model collection.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        bool SaveUserSets();

        /// <summary>
        /// Suppress drive busy/ok/alarm/fault messages.
        /// </summary>
        /// <param name="suspend">Check to suspend the messages or uncheck to enable them.</param>
        void SupressReloadMessage(bool suspend);
    }

    /// <summary>
    /// The user set parameter source factory interface.
    /// </summary>
    public interface IUserSetsParametersSourceFactory {
        /// <summary>
        /// Create the implementation.
        /// </summary>
        /// <param name="userSetParametersName">The display user set name for the parameter browser tab column header.</param>
        /// <param name="parameterSource">The parameter source instance.</param>
        /// <param name="userSetIndex">The user set parameter source.</param>
        /// <returns>The <see cref="IUserSetParametersSource"/> implementation instance.</returns>
        IUserSetParametersSource Create( string userSetParametersName, IMasterParametersSource parameterSource, int userSetIndex );
    }
}

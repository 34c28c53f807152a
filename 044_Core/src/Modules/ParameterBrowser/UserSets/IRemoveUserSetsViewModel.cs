using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Remove user sets view model interface.
    /// </summary>
    internal interface IRemoveUserSetsViewModel
    {
        /// <summary>
        /// The user has closed the dialog.
        /// </summary>
        event EventHandler<RemoveUserSetsEventArgs> DialogResultReceived;

        /// <summary>
        /// Performs the initialization.
        /// </summary>
        /// <param name="userSetsIdentifiers">The user sets identifiers collection.</param>
        void Initialize(List<int> userSetsIdentifiers);
    }
}

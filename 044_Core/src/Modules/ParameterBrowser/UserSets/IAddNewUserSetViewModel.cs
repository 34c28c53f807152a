using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Add new user set view model interface.
    /// </summary>
    public interface IAddNewUserSetViewModel
    {
        /// <summary>
        /// The user has closed the dialog.
        /// </summary>
        event EventHandler<AddNewUserSetEventArgs> DialogResultReceived;

        /// <summary>
        /// Performs the initialization.
        /// </summary>
        /// <param name="userSetsIdentifiers">The user sets identifiers collection.</param>
        /// <param name="maxUserSetsCount">The maximum allowed user sets.</param>
        /// <param name="newUserSetIdentifier">The new user set identifier.</param>
        void Initialize(List<int> userSetsIdentifiers, int maxUserSetsCount, int? newUserSetIdentifier = null);
    }
}

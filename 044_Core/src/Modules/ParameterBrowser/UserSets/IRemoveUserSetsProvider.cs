using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Remove user sets window provider interface.
    /// </summary>
    public interface IRemoveUserSetsProvider
    {
        /// <summary>
        /// The user sets chosen for removal.
        /// </summary>
        List<int> UserSetsToBeRemoved { get; }

        /// <summary>
        /// Shows the window.
        /// </summary>
        /// <param name="userSetsIdentifiers">The user sets identifiers collection.</param>
        bool? ShowDialog(List<int> userSetsIdentifiers);
    }
}

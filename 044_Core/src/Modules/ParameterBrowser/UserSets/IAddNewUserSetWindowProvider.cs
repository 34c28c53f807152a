using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Add new user set window provider interface.
    /// </summary>
    public interface IAddNewUserSetWindowProvider
    {
        /// <summary>
        /// Open the window.
        /// </summary>
        /// <param name="userSetsIdentifiers">The user sets identifiers collection.</param>
        /// <param name="maxUserSetsCount">The maximum allowed user sets.</param>
        /// <param name="newUserSetIdentifier">The new user set identifiers defines the maximum user set identifier. If not set the maximum identifier is calculated.</param>
        /// <returns></returns>
        bool? ShowDialog(List<int> userSetsIdentifiers, int maxUserSetsCount, int? newUserSetIdentifier = null);

        /// <summary>
        /// The user defined flow mode.
        /// </summary>
        AddNewUserSetMode SelectedMode { get; }

        /// <summary>
        /// The source user set identifier.
        /// </summary>
        int SourceUserSetIdentifier { get; }

        /// <summary>
        /// The added user set identifier.
        /// </summary>
        int AddedUserSetIdentifier { get; }
    }
}

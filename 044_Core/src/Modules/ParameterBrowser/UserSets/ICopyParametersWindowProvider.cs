using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Window provider interface.
    /// </summary>
    public interface ICopyParametersWindowProvider
    {
        /// <summary>
        /// Shows the window.
        /// </summary>
        /// <param name="userSetsIdentifiers">The user sets identifiers collection.</param>
        /// <param name="isMasterDriveOffline">Determines whenever this operation is performed in offline mode.</param>
        /// <returns></returns>
        bool? ShowDialog(List<int> userSetsIdentifiers, bool isMasterDriveOffline);

        /// <summary>
        /// The source copy mode.
        /// </summary>
        CopyParametersMode SourceCopyMode { get; }

        /// <summary>
        /// The source user set identifier.
        /// </summary>
        int SourceUserSetIdentifier { get; }

        /// <summary>
        /// The target copy mode.
        /// </summary>
        CopyParametersMode TargetCopyMode { get; }

        /// <summary>
        /// The target user set identifier.
        /// </summary>
        int TargetUserSetIdentifier { get; }
    }
}

using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Copy parameters view model interface.
    /// </summary>
    public interface ICopyParametersViewModel
    {
        /// <summary>
        /// The user has closed the dialog.
        /// </summary>
        event EventHandler<CopyParametersEventArgs> DialogResultReceived;

        /// <summary>
        /// Gets or sets a value determining whether the master drive is offline.
        /// </summary>
        bool IsMasterDriveOffline { get; set; }

        /// <summary>
        /// Performs the initialization.
        /// </summary>
        /// <param name="userSetsIdentifiers">The user sets identifiers collection.</param>
        /// <param name="isMasterDriveOffline">Determines whenever this operation is performed in offline mode.</param>
        void Initialize(List<int> userSetsIdentifiers, bool isMasterDriveOffline);
    }
}

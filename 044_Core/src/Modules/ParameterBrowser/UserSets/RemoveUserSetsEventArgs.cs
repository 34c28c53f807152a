using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// This is used to pass the user sets which user want to delete
    /// from the user sets id dialog window
    /// </summary>
    public class RemoveUserSetsEventArgs : EventArgs
    {
        #region Attributes

        /// <summary>
        /// Holds the caller's list itself, not a copy, so later changes to that list are seen by
        /// handlers.
        /// </summary>
        private readonly List<int> _userSetsToBeRemoved;

        #endregion Attributes

        #region Constructor

        /// <summary>
        /// Constructor to initialize the event args
        /// </summary>
        public RemoveUserSetsEventArgs(List<int> userSetsToBeRemoved)
        {
            _userSetsToBeRemoved = userSetsToBeRemoved;
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// To get the user sets which user wants to delete
        /// </summary>
        public List<int> UserSetsToBeRemoved
        {
            get { return _userSetsToBeRemoved; }
        }

        #endregion Properties
    }
}

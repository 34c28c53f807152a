using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Keeps updated modified state for each user set.
    /// </summary>
    public interface IUserSetModifiedStateTracker
    {
        /// <summary>
        /// Clear all states.
        /// </summary>
        void Clear();

        /// <summary>
        /// Determines whether any user set is modified.
        /// </summary>
        bool IsAnyUserSetModified { get; }

        /// <summary>
        /// Gets the collection of modified sets.
        /// </summary>
        IList<int> ModifiedSets { get; }

        /// <summary>
        /// Indexer for changing the modified state for the certain user set.
        /// </summary>
        /// <param name="index">The user set identifier.</param>
        /// <returns>True if modified, otherwise false.</returns>
        bool this[int index] { get; set; }
    }
}

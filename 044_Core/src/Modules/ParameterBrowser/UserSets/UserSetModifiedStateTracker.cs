/*
 * Keeps a modified flag for each user-set index in a dictionary. Callers can set or read a flag by
 * index, ask whether any set is modified, or list the modified indices.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class UserSetModifiedStateTracker : IUserSetModifiedStateTracker
    {
        private readonly IDictionary<int, bool> _modifiedStates;

        public UserSetModifiedStateTracker()
        {
            _modifiedStates = new Dictionary<int, bool>();
        }

        public bool IsAnyUserSetModified => _modifiedStates.Any(x => x.Value);
        /// <summary>
        /// Builds a new list on each call, and leaves out indices whose flag was set back to false.
        /// </summary>
        public IList<int> ModifiedSets => _modifiedStates.Where(x => x.Value).Select(x => x.Key).ToList();

        public bool this[int index]
        {
            get => GetModifiedState(index);
            set => _modifiedStates[index] = value;
        }

        public void Clear()
        {
            _modifiedStates.Clear();
        }

        private bool GetModifiedState(int index)
        {
            // An index that was never set reads as false instead of throwing KeyNotFoundException.
            if (!_modifiedStates.ContainsKey(index))
            {
                return false;
            }

            return _modifiedStates[index];
        }
    }
}

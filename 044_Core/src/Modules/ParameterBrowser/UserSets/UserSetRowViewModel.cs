/*
 * Holds a user set's id and name without allowing changes, with value equality so that two rows
 * built from the same data compare equal. Equality requires the same runtime type, the same Id,
 * and names that match under a case-insensitive ordinal comparison. GetHashCode combines Id and
 * Name.
 */
using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class UserSetRowViewModel : IEquatable<UserSetRowViewModel>
    {
        #region Attributes

        private readonly int _id;
        private readonly string _name;

        #endregion Attributes

        #region Constructor

        public UserSetRowViewModel(int id, string name)
        {
            _id = id;
            _name = name;
        }

        #endregion Constructor

        #region Properties

        public int Id
        {
            get { return _id; }
        }

        public string Name
        {
            get { return _name; }
        }

        #endregion Properties

        #region Methods

        public override bool Equals(object obj)
        {
            // Objects that are not rows become null through the cast and so compare unequal.
            return Equals(obj as UserSetRowViewModel);
        }

        public bool Equals(UserSetRowViewModel other)
        {
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other == null)
            {
                return false;
            }

            // A row of a derived type never equals a base row, even with identical data.
            if (this.GetType() != other.GetType())
            {
                return false;
            }

            if (this.Id != other.Id)
            {
                return false;
            }

            // For example, id 3 named "Alpha" equals id 3 named "ALPHA", and two null names also
            // compare equal.
            if (string.Compare(this.Name, other.Name, StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            int hashCode = -1919740922;
            hashCode = hashCode * -1521134295 + Id.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name);
            return hashCode;
        }

        #endregion Methods
    }
}

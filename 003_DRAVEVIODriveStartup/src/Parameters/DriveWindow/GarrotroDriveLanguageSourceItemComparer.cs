using System;
using System.Collections.Generic;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Utils;

namespace DRAVEVIO.DriveStartup.Parameters.DriveWindow
{
    /// <summary>
    /// Equality comparer for <see cref="IDriveLanguageSourceItem" />
    /// </summary>
    public class GarrotroDriveLanguageSourceItemComparer : IEqualityComparer<IDriveLanguageSourceItem>
    {
        /// <summary>
        /// Checks whether two items are equal
        /// </summary>
        /// <param name="x">first object to compare</param>
        /// <param name="y">second object to compare</param>
        /// <returns>true if equal</returns>
        public bool Equals(IDriveLanguageSourceItem x, IDriveLanguageSourceItem y)
        {
            // Also covers both arguments being null; if only one is null, the member accesses
            // below throw.
            if (ReferenceEquals(x, y))
            {
                return true;
            }

            // Items with the same language enum count as equal whatever their names are.
            if (x.DriveLanguageEnum == y.DriveLanguageEnum)
            {
                return true;
            }

            // Reached only when the enums differ; matching names still make the items equal.
            return string.Equals(x.Name, y.Name);
        }

        /// <summary>
        /// Gets the hash code of the <see cref="IDriveLanguageSourceItem"/> object
        /// </summary>
        /// <param name="obj">object to get hash code for</param>
        /// <returns>hash code</returns>
        public int GetHashCode(IDriveLanguageSourceItem obj)
        {
            // Equals matches on either the language enum or the name, so neither field alone can be
            // hashed; a constant keeps items judged equal in the same bucket.
            return 0;
        }
    }
}

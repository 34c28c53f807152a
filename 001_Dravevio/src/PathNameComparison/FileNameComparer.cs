/*
 * Treats two paths as equal when their file-name parts hash alike, ignoring directories; null or
 * empty paths hash to 0.
 */
using System.Collections.Generic;
using System.IO;
using Core.Lib.Interface;

namespace PathNameComparison
{
    class FileNameComparer : IEqualityComparer<string>
    {
        public bool Equals(string o, string x)
        {
            return GetHashCode(o) == GetHashCode(x);
        }

        public int GetHashCode(string o)
        {
            if (string.IsNullOrEmpty(o))
                return 0;
            // For example, "a/x.txt" and "b/x.txt" both reduce to "x.txt".
            return Path.GetFileName(o).GetHashCode();
        }
    }
}

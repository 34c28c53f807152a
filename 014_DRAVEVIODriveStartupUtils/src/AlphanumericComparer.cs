/*
 * Compares strings piece by piece: letters one character at a time without regard to case, and
 * runs of digits as whole numbers.
 */
using System;
using System.Collections.Generic;

namespace DRAVEVIO.DriveStartup.Utils
{
    /// <summary>
    /// Orders texts with their digit runs compared as numbers, so "P2" comes before "P10".
    /// </summary>
    public class AlphanumericComparer : IComparer<string>
    {
        public static readonly AlphanumericComparer Default = new AlphanumericComparer();

        public int Compare(string x, string y)
        {
            // A null sorts before any string, and two nulls are equal.
            if (x == null || y == null)
                return string.CompareOrdinal(x, y);

            int i = 0, j = 0;
            while (i < x.Length && j < y.Length)
            {
                if (char.IsDigit(x[i]) && char.IsDigit(y[j]))
                {
                    int si = i, sj = j;
                    while (i < x.Length && char.IsDigit(x[i])) i++;
                    while (j < y.Length && char.IsDigit(y[j])) j++;
                    // Leading zeros are dropped, so the longer run is the larger number. "P2"
                    // against "P10" compares "2" with "10", length 1 before 2, so the result is
                    // negative. "007" and "7" compare equal and the scan goes on.
                    string a = x.Substring(si, i - si).TrimStart('0'), b = y.Substring(sj, j - sj).TrimStart('0');
                    int result = a.Length != b.Length ? a.Length.CompareTo(b.Length) : string.CompareOrdinal(a, b);
                    if (result != 0)
                        return result;
                }
                else
                {
                    int result = string.Compare(x[i].ToString(), y[j].ToString(), StringComparison.OrdinalIgnoreCase);
                    if (result != 0)
                        return result;
                    i++;
                    j++;
                }
            }

            // When one text runs out first, the one with characters left is greater.
            return (x.Length - i).CompareTo(y.Length - j);
        }
    }
}

/*
 * Orders strings naturally, comparing runs of digits by their numeric value so that "file2" sorts
 * before "file10". The object overload turns both arguments into strings with ToString and passes
 * them to the string overload.
 */
using System.Collections.Generic;
using System.Linq;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class StringNaturalComparer : System.Collections.IComparer, System.Collections.Generic.IComparer<string>
    {
        public int Compare(object x, object y)
        {
            return Compare(x == null ? null : x.ToString(), y == null ? null : y.ToString());
        }

        public int Compare(string parameter1, string parameter2)
        {
            // Null and empty strings count as equal and sort before any non-empty string.
            if (string.IsNullOrEmpty(parameter1) && string.IsNullOrEmpty(parameter2)) { return 0; }

            if (string.IsNullOrEmpty(parameter1))
            {
                return -1;
            }

            if (string.IsNullOrEmpty(parameter2))
            {
                return 1;
            }

            // Strings that are equal under the invariant culture return 0 before any character
            // walk.
            if (string.Compare(parameter1, parameter2, System.Globalization.CultureInfo.InvariantCulture, System.Globalization.CompareOptions.None) == 0) { return 0; }

            int c = 0;
            int x;
            int y;
            string t;
            bool q;
            // Both indexes advance together, one character per pass, and the walk stops at the end
            // of the shorter string.
            for (int a = 0; a < parameter1.Length && c < parameter2.Length; a++, c++) {

                char e = parameter1[a];
                char o = parameter2[c];
                // At the first position only, a string starting with neither a letter nor a digit
                // sorts first.
                if (a == 0 && c == 0)
                {
                    bool p = char.IsLetterOrDigit(e);
                    q = char.IsLetterOrDigit(o);
                    if (!p && q)
                        return -1;
                    if (p && !q)
                        return 1;
                }
                // Whole digit runs are parsed, so "file2" against "file10" compares 2 with 10 and
                // returns -1. Runs that parse equal, or do not fit an int, move the walk on by
                // just one character.
                if (char.IsDigit(e) && char.IsDigit(o))
                {
                    string ex = string.Concat(parameter1.Substring(a).TakeWhile(ch => char.IsDigit(ch)));
                    t = string.Concat(parameter2.Substring(c).TakeWhile(ch => char.IsDigit(ch)));
                    if (int.TryParse(ex, out x) && int.TryParse(t, out y) && x != y)
                    {
                        return ((x > y) ? 1 : -1);
                    }
                    continue;
                }
                // A digit sorts before a non-digit.
                if (char.IsDigit(e))
                    return -1;
                if (char.IsDigit(o))
                    return 1;
                if (e == o)
                    continue;
                else
                {
                    return ((e > o) ? 1 : -1);
                }

            }
            // When no difference is found, the result is 1 only if parameter1 is longer.
            return ((parameter1.Length > parameter2.Length) ? 1 : -1);

        }
    }
}

/*
 * Picks one value out of a list of strings by a named rule: first or last non-empty entry, or the
 * minimum, maximum or mean of the entries that parse as numbers. The static constructor fills a
 * shared table with these functions, and GetFunction looks them up by name. Every function reports
 * through its out parameter the index of the entry it chose, or -1.
 */
using System;
using System.Collections.Generic;
using Core.Lib.Utils;

namespace DRAVEVIO.DriveStartup.Configuration.Invparam
{
    class SelectionFunctions
    {
        private static readonly Dictionary<string, SelectionFunction> _selectionFunctions;

        static SelectionFunctions()
        {
            _selectionFunctions = new Dictionary<string, SelectionFunction>();
            _selectionFunctions.Add("first", First);
            _selectionFunctions.Add("last", Last);
            _selectionFunctions.Add("min", Min);
            _selectionFunctions.Add("max", Max);
            _selectionFunctions.Add("avg", Avg);
        }

        public static SelectionFunction GetFunction(string functionName)
        {
            SelectionFunction res;
            // Lowercasing the requested name against the lowercase keys makes the lookup
            // case-insensitive, so "MAX" finds Max; an unknown name throws instead of returning
            // null.
            if (!_selectionFunctions.TryGetValue(functionName.ToLower(), out res))
            {
                throw new Exception(functionName + " is not supported");
            }

            return res;
        }

        /// <summary>
        /// Adds up only the entries StringUtils.TryParseDouble accepts and divides by their count,
        /// so "2", "x", "4" gives 3. The index stays -1, since a mean is not taken from a single
        /// entry.
        /// </summary>
        private static string Avg(out int index, params string[] values)
        {
            double avg = 0;
            var count = 0;
            index = -1;
            for (var i = 0; i < values.Length; i++)
            {
                double currentVal;
                if (StringUtils.TryParseDouble(values[i], out currentVal))
                {
                    avg += currentVal;
                    count++;
                }
            }

            // No entry parsed, so the result is an empty string, as in Min and Max.
            if (count == 0)
            {
                return string.Empty;
            }

            avg = avg / count;
            return avg.ToString();
        }

        /// <summary>
        /// Returns the first entry that is neither null nor empty, with valInd at its position. If
        /// none qualifies, valInd is left at the last index checked, or -1 for an empty array.
        /// </summary>
        private static string First(out int valInd, params string[] values)
        {
            valInd = -1;
            for (var i = 0; i < values.Length; i++)
            {
                valInd = i;
                if (!string.IsNullOrEmpty(values[i]))
                {
                    return values[i];
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Scans from the end, so if no entry qualifies, valInd ends at 0 rather than at the last
        /// index.
        /// </summary>
        private static string Last(out int valInd, params string[] values)
        {
            valInd = -1;
            for (var i = values.Length - 1; i >= 0; i--)
            {
                valInd = i;
                if (!string.IsNullOrEmpty(values[i]))
                {
                    return values[i];
                }
            }

            return string.Empty;
        }

        private static string Min(out int valInd, params string[] values)
        {
            valInd = -1;
            double min = double.MaxValue;
            for (var i = 0; i < values.Length; i++)
            {
                double cur;
                if (!StringUtils.TryParseDouble(values[i], out cur))
                {
                    continue;
                }

                // The strict comparison keeps the earliest index on ties, so "3", "1", "1" gives
                // "1" at index 1.
                if (cur < min)
                {
                    min = cur;
                    valInd = i;
                }
            }

            // An index still at -1 means no entry parsed, so the result is an empty string rather
            // than double.MaxValue.
            if (valInd < 0)
            {
                return string.Empty;
            }

            return min.ToString();
        }

        private static string Max(out int valInd, params string[] values)
        {
            valInd = -1;
            double max = double.MinValue;
            for (var i = 0; i < values.Length; i++)
            {
                double cur;
                if (!StringUtils.TryParseDouble(values[i], out cur))
                {
                    continue;
                }

                // The strict comparison keeps the earliest index on ties, as in Min.
                if (cur > max)
                {
                    max = cur;
                    valInd = i;
                }
            }

            if (valInd < 0)
            {
                return string.Empty;
            }

            return max.ToString();
        }
    }
}

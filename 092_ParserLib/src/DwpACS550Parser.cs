using System;
using System.Globalization;
using Core.Lib.BaseClass;

namespace ParserLib
{
    /// <summary>
    /// The ACS550's DriveWindow file, and its negative indexes: a selection parameter of the ACS550 holds the
    /// inverted form of selection n as -n, which no value list (unsigned, numbered from 0) holds.
    /// </summary>
    public class DwpACS550Parser : DwpParser
    {
        public DwpACS550Parser() : base(ACS550)
        {
        }

        /// <summary>
        /// Before a source parameter is converted: a negative index -n of a selection parameter whose value names
        /// hold selection n is read as n (the same selection, not inverted), so the value list mapping finds it.
        /// The rule's result is handed back unchanged.
        /// </summary>
        public static object ACS550_UpdateSourceParamIndexforNegativeIndex(string driveName, DriveParameter source, object ruleResult)
        {
            int selection;
            if (IsNegativeIndex(source, out selection) && source.ValueNames.Exists(x => x.Value == (uint)selection))
            {
                Logger.Instance?.Info("ParserLib: " + source.Group + "." + source.Index + " = -" + selection
                    + " (inverted) is converted for " + driveName + " as selection " + selection);
                source.Value = (double)selection;
            }
            return ruleResult;
        }

        /// <summary>
        /// After a source parameter was converted: a negative index that is still there (no selection of that
        /// number) is reset to 0, and 0 is the rule's result; otherwise the result is handed back unchanged.
        /// </summary>
        public static object ACS550_ResetNegativeIndexParam(DriveParameter source, object ruleResult)
        {
            int selection;
            if (IsNegativeIndex(source, out selection))
            {
                source.Value = 0d;
                return 0;
            }
            return ruleResult;
        }

        private static bool IsNegativeIndex(DriveParameter source, out int selection)
        {
            selection = 0;
            double value;
            if (source == null || source.ValueNames == null || source.ValueNames.Count == 0 || source.Value == null
                || !double.TryParse(Convert.ToString(source.Value, CultureInfo.InvariantCulture), NumberStyles.Float, CultureInfo.InvariantCulture, out value)
                || value >= 0 || value != Math.Floor(value))
            {
                return false;
            }
            selection = (int)-value;
            return true;
        }
    }
}

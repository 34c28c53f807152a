/*
 * Converts device names between control-unit ("CU-") and control-board ("CB-") forms and decodes a
 * family enum and a version number from them. All three private helpers trim first and treat null
 * or blank input as "nothing to do": the converter hands back the input unchanged, while the
 * decoders return the enum default or 0. The public methods differ only in the length and prefix
 * pair they pass in, so unit and board conversions are mirror images.
 */
using System;
using System.Linq;
using CU = Core.Lib.BaseClass.ControlUnitFamily;
using CB = Core.Lib.BaseClass.ControlBoardFamily;
using Core.Lib.Interface;
namespace Core.Lib.Converters
{
    public class ControlBoardAndUnitNameConverter : IControlBoardAndUnitNameConverter
    {
        public string ConvertToControlBoardName(string controlUnitName)
        {
            return ConvertDeviceName(controlUnitName, 8, "CU-", "CB-");
        }

        public string ConvertToControlUnitName(string controlBoardName)
        {
            return ConvertDeviceName(controlBoardName, 10, "CB-", "CU-");
        }

        public CB DecodeControlBoardFamily(string controlBoardName)
        {
            return DecodeFamily<CB>(controlBoardName);
        }

        public int DecodeControlBoardVersion(string controlBoardName)
        {
            return DecodeVersionNumber(controlBoardName);
        }

        public CU DecodeControlUnitFamily(string controlUnitName)
        {
            return DecodeFamily<CU>(controlUnitName);
        }

        public int DecodeControlUnitVersion(string controlUnitName)
        {
            return DecodeVersionNumber(controlUnitName);
        }

        /// <summary>
        /// Returns the untouched original (not the trimmed text) whenever the name is blank, not
        /// exactly maxLength long, or lacks oldBoardOrUnit anywhere (case-insensitive); so only
        /// 8-character unit names and 10-character board names are rewritten.
        /// </summary>
        private static string ConvertDeviceName(string name, int maxLength, string oldBoardOrUnit, string newBoardOrUnit)
        {
            string trimmedName = name?.Trim();

            if (string.IsNullOrEmpty(trimmedName))
            {
                return name;
            }

            if (trimmedName.Length != maxLength)
            {
                return name;
            }

            int prefixIndex = trimmedName.IndexOf(oldBoardOrUnit, StringComparison.OrdinalIgnoreCase);
            if (prefixIndex == -1)
            {
                return name;
            }

            int dashIndex = trimmedName.LastIndexOf('-');
            if (dashIndex == -1 || dashIndex == trimmedName.Length - 1)
            {
                // The dash is always found because the prefix contains one, so this branch is in
                // practice reached only by a trailing dash and keeps the first and last two
                // characters.
                return $"{trimmedName[0]}{newBoardOrUnit}{trimmedName[trimmedName.Length - 2]}{trimmedName[trimmedName.Length - 1]}";
            }

            string suffix = trimmedName.Substring(dashIndex + 1);

            // Example: "CU-12345" has the prefix at 0 and last dash at 2, so the result is
            // "CB-12345"; for "ACB-001-07" the prefix is at 1, suffix "07", giving "ACU-07".
            if (prefixIndex == 0)
            {
                return newBoardOrUnit + suffix;
            }

            return $"{trimmedName[0]}{newBoardOrUnit}{suffix}";
        }

        private static E DecodeFamily<E>(string name) where E : Enum
        {
            string trimmedName = name?.Trim();

            if (string.IsNullOrEmpty(trimmedName))
            {
                return default;
            }

            // Members are tried in Enum.GetValues order, ascending by underlying value, and the
            // default member is skipped because its name would match nothing meaningful; the first
            // name found as a substring wins.
            foreach (E item in Enum.GetValues(typeof(E)).Cast<E>())
            {
                if (!object.Equals(item, default(E)) && trimmedName.IndexOf(item.ToString(), StringComparison.OrdinalIgnoreCase) != -1)
                {
                    return item;
                }
            }

            return default;
        }

        private static int DecodeVersionNumber(string name)
        {
            string trimmedName = name?.Trim();

            if (string.IsNullOrEmpty(trimmedName))
            {
                return 0;
            }

            // Only the text after the last dash is parsed, so "CU-12345" yields 12345 while a
            // missing, trailing or non-numeric suffix yields 0.
            int dashIndex = trimmedName.LastIndexOf('-');
            if (dashIndex == -1 || dashIndex == trimmedName.Length - 1)
            {
                return 0;
            }

            if (int.TryParse(trimmedName.Substring(dashIndex + 1), out var result))
            {
                return result;
            }

            return 0;
        }
    }
}

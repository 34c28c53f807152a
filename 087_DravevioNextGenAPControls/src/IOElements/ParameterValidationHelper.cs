/*
 * Checks and parses parameter addresses written as "P." followed by dot-separated integers:
 * Group.Index for plain addresses and Group.Index.Bit for bit addresses. The two nested WPF
 * validation rules pass the bound value to one shared private Validate method, which differs only
 * in how many numbers it expects. The two public parse methods split text the same way but never
 * report errors, so they return zeros when too few numbers are found.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Dravevio.NextGenAP.Controls.IOElements
{
    public static class ParameterValidationHelper
    {
        /// <summary>
        /// Validation rule for bit addresses; the culture argument is ignored.
        /// </summary>
        public class ParameterBitAddressValidationRule : ValidationRule
        {
            public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
            {
                return ParameterValidationHelper.Validate(value, true);
            }
        }

        /// <summary>
        /// Validation rule for plain Group.Index addresses.
        /// </summary>
        public class ParameterAddressValidationRule : ValidationRule
        {
            public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
            {
                return ParameterValidationHelper.Validate(value, false);
            }
        }

        /// <summary>
        /// Returns the first failing check as an invalid result with a message, or a valid result
        /// with no error content.
        /// </summary>
        private static ValidationResult Validate(object value, bool isBitAddress)
        {
            string text = (value)?.ToString() ?? String.Empty;
            List<int> numbers; string[] parts;
            int i; string part; int number;
            if (string.IsNullOrWhiteSpace(text))
            {
                return new ValidationResult(false, "Address can't be empty");
            }
            // Only spaces are trimmed, and only after the whitespace check, so the length test
            // below sees the trimmed text.
            text = text.Trim(' ');
            if (text.Length < 2)
            {
                return new ValidationResult(false, "Address can't be empty");
            }
            if (text.EndsWith("."))
            {
                return new ValidationResult(false, "Address can't end with a dot");
            }
            // The prefix is only checked on texts longer than two characters; a two-character text
            // skips it, leaves nothing after the removal below, and then fails the count check.
            if (text.Length > 2 && (text[0] != 'P' || text[1] != '.'))
            {
                return new ValidationResult(false, "Address must start with P.");
            }
            // For example, "P.3.12.7" becomes ["3", "12", "7"].
            parts = text.Remove(0, 2).Split('.');
            numbers = new List<int>();
            for (i = 0; i < parts.Length; i++)
            {
                part = parts[i];
                // Empty segments from doubled dots are skipped, so "P.3..12" yields [3, 12] and
                // passes as a plain address.
                if (string.IsNullOrWhiteSpace(part))
                {
                    continue;
                }
                // A leading sign is accepted here, so "-1" parses and is caught by the negative
                // checks below.
                if (!int.TryParse(part, out number))
                {
                    return new ValidationResult(false, "Address must be an integer");
                }
                numbers.Add(number);
            }
            if (isBitAddress)
            {
                // Extra segments are rejected as well as missing ones.
                if (numbers.Count != 3)
                {
                    return new ValidationResult(false, "Address must contain Group, Index and Bit");
                }
                if (numbers[0] < 0 || numbers[1] < 0 || numbers[2] < 0)
                {
                    return new ValidationResult(false, "Group, Index and Bit can't be negative");
                }
                // Bits 0 through 15 are accepted.
                if (numbers[2] > 15)
                {
                    return new ValidationResult(false, "Bit cannot be larger than 15");
                }
            }
            else
            {
                if (numbers.Count != 2)
                {
                    return new ValidationResult(false, "Address must contain both original Group and Index");
                }
                if (numbers[0] < 0 || numbers[1] < 0)
                {
                    return new ValidationResult(false, "Group and Index must be nonzero");
                }
            }

            return new ValidationResult(true, null);
        }

        /// <summary>
        /// Drops the first two characters without checking them, and silently skips parts that
        /// don't parse, so it expects text already accepted by the validation rule.
        /// </summary>
        public static void ParseGroupAndIndex(string formattedAddress, out int group, out int index)
        {
            string text = formattedAddress.Trim(' '); string[] parts;
            List<int> numbers;
            int i; string part; int number;
            if (text.Length < 2)
            {
                group = 0;
                index = 0;
                return;
            }
            parts = text.Remove(0, 2).Split('.');
            numbers = new List<int>();
            for (i = 0; i < parts.Length; i++)
            {
                part = parts[i];
                if (string.IsNullOrWhiteSpace(part))
                {
                    continue;
                }
                if (int.TryParse(part, out number))
                {
                    numbers.Add(number);
                }
            }

            // With fewer than two numbers the list indexer throws and both outputs become zero;
            // "P.5" gives group 0, not 5. Extra numbers are ignored.
            try
            {
                group = numbers[0];
                index = numbers[1];
            }
            catch (Exception)
            {
                group = 0;
                index = 0;
            }
        }

        /// <summary>
        /// Same splitting as ParseGroupAndIndex, with a third number taken as the bit.
        /// </summary>
        public static void ParseGroupIndexAndBit(string formattedAddress, out int group, out int index, out int bit)
        {
            string text = formattedAddress.Trim(' '); string[] parts;
            List<int> numbers;
            int i; string part; int number;
            if (text.Length < 2)
            {
                group = 0;
                index = 0;
                bit = 0;
                return;
            }
            parts = text.Remove(0, 2).Split('.');
            numbers = new List<int>();
            for (i = 0; i < parts.Length; i++)
            {
                part = parts[i];
                if (string.IsNullOrWhiteSpace(part))
                {
                    continue;
                }
                if (int.TryParse(part, out number))
                {
                    numbers.Add(number);
                }
            }

            // If fewer than three numbers were parsed, all three outputs are reset to zero, even
            // ones that had been read.
            try
            {
                group = numbers[0];
                index = numbers[1];
                bit = numbers[2];
            }
            catch (Exception)
            {
                group = 0;
                index = 0;
                bit = 0;
            }
        }
    }
}

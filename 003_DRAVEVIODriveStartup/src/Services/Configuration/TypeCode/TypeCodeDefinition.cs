/*
 * Builds a type-code definition from configuration options by keeping only the TypeCodeCombination
 * entries that pass two filters, then derives lengths from the kept field combinations.
 * BuildFromConfigurationOptions does the filtering, using CheckIfUsed to reject field numbers
 * already claimed by an earlier combination, and passes the result to the internal constructor.
 * Fields and Options are views over Elements that are recomputed on each access.
 */
using DRAVEVIO.DriveStartup.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using Core.Lib.Extensions;
using System.Collections.Generic;
using System.Linq;
using System;

namespace DRAVEVIO.DriveStartup.Services.Configuration.TypeCode
{
    public class TypeCodeDefinition
    {
        public const uint MaximumAmountOfMotors = 8;
        public const string OptionsGroupCharacter = "x";

        public int BaseTypeCodeLength { get; internal set; }
        public IEnumerable<TypeCodeCombination> Elements { get; private set; }
        /// <summary>
        /// A combination with neither fields nor options appears in both views.
        /// </summary>
        public IEnumerable<TypeCodeCombination> Fields => Elements.Where(elem => elem.Options.Length == 0);
        public IEnumerable<TypeCodeCombination> Options => Elements.Where(elem => elem.Fields.Length == 0);

        public int RequiredPartOfBaseTypeCodeLength { get; private set; }
        internal TypeCodeDefinition(IEnumerable<TypeCodeCombination> elements)
        {
            Elements = elements;
            // Example: kept field combinations [1, 2] required and [3] optional give a required
            // length of 2 and a base length of 3.
            RequiredPartOfBaseTypeCodeLength = Fields.Where(x => x.Required).Sum(x => x.Fields.Length);
            BaseTypeCodeLength = Fields.Sum(x => x.Fields.Length);
        }

        public static TypeCodeDefinition BuildFromConfigurationOptions(IEnumerable<ConfigurationOption> options)
        {
            var usedFields = new Dictionary<int, TypeCodeCombination>();

            var tcCombinations = new List<TypeCodeCombination>();

            foreach (var tcCombination in options.OfType<TypeCodeCombination>())
            {
                // The field list must be non-empty and pass IsOrdered with a strict less-than
                // comparer; anything else falls to the option branch.
                if (tcCombination.Fields.Length > 0 && tcCombination.Fields.IsOrdered((x1, x2) => x1 < x2))
                {
                    if (CheckIfUsed(usedFields, tcCombination.Fields))
                    {
                        tcCombinations.Add(tcCombination);
                        // Claims each field for this combination, so a later combination with
                        // field 2 after [1, 2] is rejected.
                        tcCombination.Fields.ForEach(f => usedFields.Add(f, tcCombination));
                    }
                }
                else
                {
                    // Combinations reaching this branch are kept only when they carry exactly one
                    // option.
                    if (tcCombination.Options.Length == 1)
                    {
                        tcCombinations.Add(tcCombination);
                    }
                }

            }

            return new TypeCodeDefinition(tcCombinations);
        }

        /// <summary>
        /// Returns true when none of the fields is claimed yet, including for an empty array, and
        /// false at the first claimed one.
        /// </summary>
        private static bool CheckIfUsed(IDictionary<int, TypeCodeCombination> usedFields, int[] fields)
        {
            foreach (var field in fields)
            {
                if (usedFields.ContainsKey(field))
                {
                    return false;
                }
            }

            return true;
        }
    }
}

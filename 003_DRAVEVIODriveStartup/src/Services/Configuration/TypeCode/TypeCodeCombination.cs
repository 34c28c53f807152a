/*
 * Represents a type-code combination built on ConfigurationOptionCombination, passing an empty
 * string to the base, and at construction splits its Elements into numeric field positions and
 * option entries.
 */
using System.Collections.Generic;
using System.Linq;
    
namespace DRAVEVIO.DriveStartup.Services.Configuration.TypeCode
{
    using Api.Configuration;
    using DriveStartup.Configuration;
    using System.Diagnostics;
    using global::Core.Lib.Extensions;
    using Utils;
    [DebuggerDisplay("{" + nameof(Identyfier) + "}")]
    public class TypeCodeCombination : ConfigurationOptionCombination
    {

        public int[] Fields { get; protected internal set; }
        public string[] Options { get; protected internal set; }

        public TypeCodeCombination(
            string id, 
            IEnumerable<ConfigurationOptionValue> values, 
            IDSLoggerManager loggerManager, 
            bool required = true)
        : base(id, values, loggerManager, "", required)
        {
            // Integer elements become field numbers, so for elements "3" and "4" Fields is [3, 4].
            Fields = Elements.Where(s => s.IsInteger()).Select(s => int.Parse(s)).ToArray();
            Options = Elements.Where(s => TypeCodeExtensions.IsOption(s)).ToArray();
        }
    }
}

/*
 * Accepts an argument string only when its lower-cased form is one of the permitted values.
 */
using System.Linq;
using System.Runtime.CompilerServices;

namespace DRAVEVIO.DriveStartup.Utils
{
    public class EnumArgumentValueConstaint : ArgumentValueConstraint
    {
        public string[] PossibleValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool IsValid(string argValue)
        {
            // Only the input is lower-cased, so entries with capitals never match.
            return PossibleValues.Contains(argValue.ToLower());
        }
    }
}

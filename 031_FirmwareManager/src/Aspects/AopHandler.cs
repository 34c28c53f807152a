/*
 * Each instance hands itself to Attach from its public constructor, and NoInlining keeps
 * Initialize and both constructors as separate calls at run time instead of being inlined.
 */
using System.Runtime.CompilerServices;

namespace Aspects
{
    internal partial class AopHandler
    {
        private static bool initialized;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AopHandler()
        {
            Attach(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static AopHandler()
        {
        }
    }
}

/*
 * Declares a partial class whose static constructor and Initialize have empty bodies marked
 * NoInlining. Each new instance is passed to hayEGNMdekVk7e3qGUD while it is being constructed.
 */
namespace RuntimeSupport
{
    using System.Runtime.CompilerServices;

    internal partial class RuntimeGuard
    {
        private static bool enabled;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static RuntimeGuard()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void Initialize()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RuntimeGuard()
        {
            hayEGNMdekVk7e3qGUD(this);
        }
    }
}

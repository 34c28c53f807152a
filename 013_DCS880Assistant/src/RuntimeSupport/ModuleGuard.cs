/*
 * Partial class whose constructor hands each new instance to InitializeInstance. NoInlining keeps
 * both constructors and the empty Initialize method as separate calls rather than letting the JIT
 * inline them.
 */
namespace RuntimeSupport {
    internal partial class ModuleGuard {
        static bool initialized;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void Initialize() {}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public ModuleGuard() {
            InitializeInstance(this);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static ModuleGuard() {
        }
    }
}

// The protector's per-instance hook that the guard's constructor calls. Its runtime is not in the
// tree (see stubs/ObfuscatorRuntime): here it does nothing.
namespace RuntimeSupport
{
    internal partial class ModuleGuard
    {
        private static void InitializeInstance(object instance) { }
    }
}

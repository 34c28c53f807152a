// The protector's per-instance hook that the constructor calls first. Its runtime is not in the
// tree (see stubs/ObfuscatorRuntime): here it does nothing.
namespace RuntimeSupport
{
    internal partial class ModuleInitializer
    {
        private static void InitializeInstance(object instance) { }
    }
}

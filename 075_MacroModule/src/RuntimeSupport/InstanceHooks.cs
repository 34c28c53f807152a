// The protector's per-instance hook that these constructors call first. Its runtime is not in the
// tree (see stubs/ObfuscatorRuntime): here it does nothing.
namespace MacroModule.ViewModel
{
    public partial class MacroViewModel
    {
        private static void InitializeInstance(object instance) { }
    }
}

namespace MacroModule.View
{
    public partial class MacroView
    {
        private static void InitializeInstance(object instance) { }
    }
}

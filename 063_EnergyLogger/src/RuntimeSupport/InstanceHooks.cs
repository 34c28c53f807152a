// The protector's per-instance hook that the view model's constructor calls. Its runtime is not in the
// tree (see stubs/ObfuscatorRuntime): here it does nothing.
namespace EnergyLogger.ViewModel
{
    public partial class EnergyLoggerViewModel
    {
        private static void zmSTJGCBZwHg0Ro3HX6(object instance) { }
    }
}

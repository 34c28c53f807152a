// The protector's hooks: the per-instance one that the constructor calls first, and the one the
// parameters dialog's view action calls. Its runtime is not in the
// tree (see stubs/ObfuscatorRuntime): here it does nothing.
namespace RuntimeSupport
{
    internal partial class ModuleInitializer
    {
        private static void InitializeInstance(object instance) { }
    }
}

namespace DRAVEVIO.DriveStartup.Controls
{
    public partial class ActualParametersDialog
    {
        private static void Bunv6swkpNEQS4CkmdC(object instance) { }
    }
}

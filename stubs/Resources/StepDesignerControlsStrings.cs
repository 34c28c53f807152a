// Stands in for the protector's string lookup that DRAVEVIO.DriveStartup.StepDesigner.Controls (011) reads its
// new-step dialog texts through (Resources.ResourceProvider: a root namespace "Resources" that would hide the
// Resources classes of every assembly referencing a shared stand-in, so it is linked into 011 alone).
// The encrypted table is not in the tree; nothing is decoded: a lookup gives no text.
namespace Resources
{
    internal static class ResourceProvider
    {
        internal static object PnrWjlMnm8(int id) => string.Empty;
    }
}

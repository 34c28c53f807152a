// Stands in for the protector's string lookup that DRAVEVIO.DriveStartup.Commands (065) reads its
// designer texts through (StringResources, in a namespace "Resources" that would hide the
// Resources classes of every assembly referencing 065, so it stands in 065's namespace here).
// The encrypted table is not in the tree; nothing is decoded: a lookup gives no text.
namespace DRAVEVIO.DriveStartup.Commands
{
    internal static class StringResources
    {
        internal static string d9oDfPARK3(int id) => string.Empty;
    }
}

// Stands in for the protector's runtime that Apps.EntryLevel calls: its string lookup
// (Resources2.SettingKeys.ol99ukmDA) and its start-up hooks (Initializer.Prepare, KeRedwYDW5lnYvNo4Gm).
// Neither that code nor the encrypted string table is in the tree; nothing is decoded here: a lookup gives no text.
// The start-up hook starts the licence protection (its stand-in refuses: not licensed), as the protector's start-up does.
namespace Resources2
{
    public static class SettingKeys
    {
        public static object ol99ukmDA(int id) => string.Empty;
    }
}

namespace Bootstrap.Initialization
{
    public static class Initializer
    {
        public static void Prepare()
        {
            Protection.ProtectionRuntime.Initialize();
        }

        public static void KeRedwYDW5lnYvNo4Gm(object bootstrapper)
        {
        }
    }
}

// Stands in for the protector's runtime that the monitor's bit-mask dialog (035 MonitorSettingsUI.MonitorSettingsForm)
// calls: its string lookup (CLjjC7miQEDmG6Viiu.ResourceStrings.PMHanM2DI2), its start-up hook (Bootstrap.Startup.Warmup)
// and its per-form hook (PrepareForm). Neither that code nor the encrypted string table is in the tree; nothing is
// decoded here: a lookup gives no text, a hook does nothing.
namespace CLjjC7miQEDmG6Viiu
{
    public static class ResourceStrings
    {
        public static object PMHanM2DI2(int id) => string.Empty;
    }
}

namespace Bootstrap
{
    public static class Startup
    {
        public static void Warmup()
        {
        }
    }
}

namespace k5ssueAkIxqIam2jng
{
    public static class FormHooks
    {
        public static void PrepareForm(object form)
        {
        }
    }
}

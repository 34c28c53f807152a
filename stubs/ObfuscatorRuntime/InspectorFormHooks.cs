// Stands in for the protector's string lookup that 035's chart settings dialog (PropertyInspector.InspectorForm)
// calls (ResourceStrings.ResourceStrings.PMHanM2DI2); its start-up and per-form hooks (Bootstrap.Startup.Warmup,
// PrepareForm) are the bit-mask dialog's, in MonitorSettingsFormHooks.cs. The encrypted string table is not in the
// tree; nothing is decoded here: a lookup gives no text.
namespace ResourceStrings
{
    public static class ResourceStrings
    {
        public static string PMHanM2DI2(int id) => string.Empty;
    }
}

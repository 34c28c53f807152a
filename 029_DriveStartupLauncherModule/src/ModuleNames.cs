namespace DRAVEVIO.DS.DriveStartup.Core.Constants
{
    /// <summary>
    /// Names of the shell's modules that the launcher module depends on, as the module catalog
    /// knows them.
    /// </summary>
    public static class ModuleNames
    {
        public const string MenubarModule = nameof(MenubarModule);
        public const string WindowManagerModule = nameof(WindowManagerModule);
        public const string OpcServerModule = nameof(OpcServerModule);
    }
}

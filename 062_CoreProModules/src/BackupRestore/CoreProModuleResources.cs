namespace CorePro.Modules.BackupRestore
{
    /// <summary>Translation keys of the backup/restore module.</summary>
    internal static class CoreProModuleResources
    {
        /// <summary>The drive navigation item and the single drive window.</summary>
        public const string LOWER_RIGHT_FIRST_TAB_NAME = "BackupRestorePro";

        /// <summary>The menu item that opens the network backup window.</summary>
        public const string MenuItemName = "Backup Restore Pro";

        /// <summary>Title of the network backup window.</summary>
        public const string STANDARD_WINDOW_TITLE = "BackupRestore";
    }
}

/*
 * Builds backup file items and fills in any missing command or group display name from the
 * injected names provider. Both shorter methods delegate to the full Create. One makes ordinary
 * file items whose names are always looked up; the other makes group header items that have no
 * file name or content.
 */
namespace Core.Backup
{
    /// <summary>
    /// Implementation of <see cref="IBackupFileItemFactory" />.
    /// </summary>
    internal class BackupFileItemFactory : IBackupFileItemFactory
    {
        private readonly IBackupFileItemNamesProvider _backupFileItemNamesProvider;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="backupFileItemNamesProvider"></param>
        public BackupFileItemFactory(IBackupFileItemNamesProvider backupFileItemNamesProvider)
        {
            _backupFileItemNamesProvider = backupFileItemNamesProvider;
        }

        /// <inheritdoc />
        public BackupFileItem Create(byte commandId, byte groupId, string? file, byte[]? data, string commandName, string groupName, bool isGroupHeader)
        {
            // A null or empty name triggers a lookup by the ids, while a name that is passed in is
            // kept unchanged.
            string cmdName = string.IsNullOrEmpty(commandName) ? _backupFileItemNamesProvider.GetCommandName(groupId, commandId) : commandName;
            string grpName = string.IsNullOrEmpty(groupName) ? _backupFileItemNamesProvider.GetGroupName(groupId) : groupName;

            return new BackupFileItem(commandId, groupId, file, data, cmdName, grpName, isGroupHeader);
        }

        /// <inheritdoc />
        public BackupFileItem Create(byte commandId, byte groupId, string? file, byte[]? data)
        {
            // Null names force both lookups, and every item made here has isGroupHeader set to
            // false.
            return Create(commandId, groupId, file, data, null, null, false);
        }

        /// <inheritdoc />
        public BackupFileItem CreateHeader(byte commandId, byte groupId, string commandName, string groupName)
        {
            // Header items carry no file name or data; empty names still fall back to the
            // provider.
            return this.Create(commandId, groupId, null, null, commandName, groupName, true);
        }
    }
}

namespace LocalizationEditor.Services
{
    /// <summary>
    /// The drive data provider's log texts and the drive item that activates a written text file (its real name is
    /// not in the tree; formed like the drive items of the OPC server: channel, node, item).
    /// </summary>
    internal static class Telegram
    {
        public const string Drive_ReadFileError = "Could not read file {0} from drive {1}/{2}";
        public const string Drive_WriteFileError = "Could not write file {0} to drive {1}/{2}";
        public const string Drive_ActiveFileItem = "h.{0}.{1}.ActivateFile";
        public const string Drive_ActivateFileSetupError = "Could not activate the written file on drive {0}/{1}";
    }
}

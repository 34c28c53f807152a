namespace Core.Modules.BackupRestore.ViewModel
{
    /// <summary>Translation keys of the backup and restore messages.</summary>
    internal static class TranslationStrings
    {
        public const string BackupCancelled = nameof(BackupCancelled);
        public const string CaptionError = nameof(CaptionError);
        public const string ErrorParameterFileSaveLocationNotFound = nameof(ErrorParameterFileSaveLocationNotFound);
        public const string ProgressIndicatorSavingBackup = nameof(ProgressIndicatorSavingBackup);
    }

    /// <summary>Identities of the backup and restore message windows.</summary>
    internal static class TranslationGuids
    {
        public const string PopupMessageBackupCancelled = "5d034094-15b7-4f32-93c4-345803ae74c7";
        public const string PopupMessageErrorBackUp = "ec122f48-a328-4437-a079-6ecacaf41b8f";
        public const string PopupMessageErrorParameterFileSaveLocation = "d42966d8-bfca-4741-906e-24027bf4fddd";
    }

    /// <summary>Naming of the backup files written to the start-up save folder.</summary>
    internal static class Parameter
    {
        /// <summary>The extension of the backup files (the save dialog's *.BKP).</summary>
        public const string ArchiveFileExtension = "BKP";

        /// <summary>Characters left out of generated file names.</summary>
        public const string MaskInNamingScheme = @"[^\w\-]";
    }
}

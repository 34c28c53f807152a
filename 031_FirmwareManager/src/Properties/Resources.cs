// The strings the code reads as FirmwareManager.Properties.Resources, in the form of the resource designer; the texts stand in Resources.resx.
namespace FirmwareManager.Properties
{
    /// <summary>
    /// Each property below reads its text anew on every get, so nothing is cached here apart from
    /// the ResourceManager; a change of Culture or of the thread's UI culture shows on the next
    /// read.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Stays null until ResourceManager is first read; the first read creates the manager, and
        /// every later read returns that same instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// The base name has to match the embedded resources of this assembly; if no resources
        /// exist under it for the neutral culture, the first GetString call throws
        /// MissingManifestResourceException rather than returning null.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ?? (resourceMan = new global::System.Resources.ResourceManager("FirmwareManager.Properties.Resources", typeof(Resources).Assembly));

        /// <summary>
        /// Null unless code sets it; with null, GetString uses the current thread's
        /// CurrentUICulture. This Culture belongs to this class only, so setting it does not change
        /// LogStrings, LocalizationString or MessageWindowStrings, which each keep their own.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        /// Keys come from nameof, so the resource key is exactly the property name; renaming a
        /// property without renaming its entry in the resources makes the getter return null, as
        /// GetString does for any key it cannot find in the culture or its fallbacks.
        /// </summary>
        internal static string BUTTON_Cancel => ResourceManager.GetString(nameof(BUTTON_Cancel), Culture);
        internal static string BUTTON_Continue => ResourceManager.GetString(nameof(BUTTON_Continue), Culture);
        internal static string BUTTON_Ok => ResourceManager.GetString(nameof(BUTTON_Ok), Culture);
        internal static string BUTTON_Start => ResourceManager.GetString(nameof(BUTTON_Start), Culture);
        /// <summary>
        /// Lookup is case-sensitive because the manager's IgnoreCase stays false, so the entry must
        /// be spelled BUTTON_retry with the lowercase part, not BUTTON_Retry.
        /// </summary>
        internal static string BUTTON_retry => ResourceManager.GetString(nameof(BUTTON_retry), Culture);
        /// <summary>
        /// When the chosen culture has no entry for a key, ResourceManager falls back through the
        /// parent cultures to the neutral resources before it gives null.
        /// </summary>
        internal static string CAPTION_Error => ResourceManager.GetString(nameof(CAPTION_Error), Culture);
        internal static string CAPTION_Success => ResourceManager.GetString(nameof(CAPTION_Success), Culture);
        internal static string CAPTION_Warning => ResourceManager.GetString(nameof(CAPTION_Warning), Culture);
        /// <summary>
        /// The ERROR_ texts are read like every other entry; nothing here formats them or checks
        /// them for null.
        /// </summary>
        internal static string ERROR_DriveIsNull => ResourceManager.GetString(nameof(ERROR_DriveIsNull), Culture);
        internal static string ERROR_FirmwareToBeUploadedDTIsNull => ResourceManager.GetString(nameof(ERROR_FirmwareToBeUploadedDTIsNull), Culture);
        /// <summary>
        /// The LOGENTRY_ texts go through the same Culture as the screen texts, so log lines come
        /// out in whatever language this class is set to read.
        /// </summary>
        internal static string LOGENTRY_BackupFailedJumperdiskMessage => ResourceManager.GetString(nameof(LOGENTRY_BackupFailedJumperdiskMessage), Culture);
        internal static string LOGENTRY_CouldNotBeFound => ResourceManager.GetString(nameof(LOGENTRY_CouldNotBeFound), Culture);
        /// <summary>
        /// The eight entries sharing this long prefix are separate keys; each needs its own entry
        /// in the resources, or it falls back as described above.
        /// </summary>
        internal static string LOGENTRY_FsoUploadingProcessViewModelBecauseProgressFinished => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelBecauseProgressFinished), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelCurrentState => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelCurrentState), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelDialogAnsweredWithCancel => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelDialogAnsweredWithCancel), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelDialogAnsweredWithContinue => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelDialogAnsweredWithContinue), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelFiresTrigger => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelFiresTrigger), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelInitializationFinished => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelInitializationFinished), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelInitializationStarted => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelInitializationStarted), Culture);
        internal static string LOGENTRY_FsoUploadingProcessViewModelThereWasAnUnhandledTriggerError => ResourceManager.GetString(nameof(LOGENTRY_FsoUploadingProcessViewModelThereWasAnUnhandledTriggerError), Culture);
        internal static string LOGENTRY_IsCurrentlyRunning => ResourceManager.GetString(nameof(LOGENTRY_IsCurrentlyRunning), Culture);
        internal static string LOGENTRY_TheBackupFile => ResourceManager.GetString(nameof(LOGENTRY_TheBackupFile), Culture);
        internal static string LOGENTRY_TheBackupFileToBeDeletedDoesNotExist => ResourceManager.GetString(nameof(LOGENTRY_TheBackupFileToBeDeletedDoesNotExist), Culture);
        internal static string LOGENTRY_TheFirmwareUpdateProcedureSucceeded => ResourceManager.GetString(nameof(LOGENTRY_TheFirmwareUpdateProcedureSucceeded), Culture);
        internal static string LOGENTRY_TheFirmwareUpdateProcedureWasCanceled => ResourceManager.GetString(nameof(LOGENTRY_TheFirmwareUpdateProcedureWasCanceled), Culture);
        internal static string LOGENTRY_TheFirmwareUploadProcedureFailed => ResourceManager.GetString(nameof(LOGENTRY_TheFirmwareUploadProcedureFailed), Culture);
        internal static string LOGENTRY_TheFirmwareVerificationProcedureFailed => ResourceManager.GetString(nameof(LOGENTRY_TheFirmwareVerificationProcedureFailed), Culture);
        internal static string LOGENTRY_TheOldBackupFileCouldNotBeDeleted => ResourceManager.GetString(nameof(LOGENTRY_TheOldBackupFileCouldNotBeDeleted), Culture);
        /// <summary>
        /// The TEXT_ entries follow; like the rest, each read is one call to GetString with the
        /// property name as its key.
        /// </summary>
        internal static string TEXT_AllTasksCompletedSuccessfully => ResourceManager.GetString(nameof(TEXT_AllTasksCompletedSuccessfully), Culture);
        internal static string TEXT_BackupProcedure => ResourceManager.GetString(nameof(TEXT_BackupProcedure), Culture);
        internal static string TEXT_DoNotDisableRs485BusActiveSync0Resistor => ResourceManager.GetString(nameof(TEXT_DoNotDisableRs485BusActiveSync0Resistor), Culture);
        internal static string TEXT_DoNotReplugTheRs485Cable => ResourceManager.GetString(nameof(TEXT_DoNotReplugTheRs485Cable), Culture);
        internal static string TEXT_DoNotResetTheDevice => ResourceManager.GetString(nameof(TEXT_DoNotResetTheDevice), Culture);
        /// <summary>
        /// The two ...Details entries are keys distinct from the matching ...Failed log entries
        /// above, so changing one text leaves the other as it is.
        /// </summary>
        internal static string TEXT_FirmwareUploadFailedDetails => ResourceManager.GetString(nameof(TEXT_FirmwareUploadFailedDetails), Culture);
        internal static string TEXT_FirmwareUploading => ResourceManager.GetString(nameof(TEXT_FirmwareUploading), Culture);
        internal static string TEXT_FirmwareVerification => ResourceManager.GetString(nameof(TEXT_FirmwareVerification), Culture);
        internal static string TEXT_FirmwareVerificationFailedDetails => ResourceManager.GetString(nameof(TEXT_FirmwareVerificationFailedDetails), Culture);
        internal static string TEXT_NoSafetyBackupWasCreated => ResourceManager.GetString(nameof(TEXT_NoSafetyBackupWasCreated), Culture);
        internal static string TEXT_NotesDuringTheProcedure => ResourceManager.GetString(nameof(TEXT_NotesDuringTheProcedure), Culture);
        internal static string TEXT_OnceTheDordabexFsoIsConnectedDoNotChangeTheRs485BaudRateOrResetTheDevice => ResourceManager.GetString(nameof(TEXT_OnceTheDordabexFsoIsConnectedDoNotChangeTheRs485BaudRateOrResetTheDevice), Culture);
        internal static string TEXT_ProcedureWillTakeApproximateMinutes => ResourceManager.GetString(nameof(TEXT_ProcedureWillTakeApproximateMinutes), Culture);
        internal static string TEXT_TheBackupFileCouldNotBeFound => ResourceManager.GetString(nameof(TEXT_TheBackupFileCouldNotBeFound), Culture);
        internal static string TEXT_TheFsoIsDisconnectedTheProgramIsBeHeldHasBeenRetriedConnecting => ResourceManager.GetString(nameof(TEXT_TheFsoIsDisconnectedTheProgramIsBeHeldHasBeenRetriedConnecting), Culture);
        internal static string TEXT_ThereWasAProblemWithTheBackupProcedureManuallyJumperdiskMessage => ResourceManager.GetString(nameof(TEXT_ThereWasAProblemWithTheBackupProcedureManuallyJumperdiskMessage), Culture);
        internal static string TEXT_ThereWasAProblemWithTheFirmwareUploadProcedure => ResourceManager.GetString(nameof(TEXT_ThereWasAProblemWithTheFirmwareUploadProcedure), Culture);
        /// <summary>
        /// Last accessor; a new entry in the resources needs a matching property of the same name
        /// here before the code can read it this way.
        /// </summary>
        internal static string TEXT_ThereWasAProblemWithTheFirmwareVerificationManuallyJumperdiskMessage => ResourceManager.GetString(nameof(TEXT_ThereWasAProblemWithTheFirmwareVerificationManuallyJumperdiskMessage), Culture);
    }
}

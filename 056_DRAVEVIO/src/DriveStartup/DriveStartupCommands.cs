namespace DRAVEVIO.DriveStartup
{
    /// <summary>
    /// The string values are the command identifiers. Most carry a category prefix before the dot
    /// that matches the group comments above them.
    /// </summary>
    public class DriveStartupCommands
    {
        #region Commands description

        // Step. (Steps help and windows interaction)
        public const string Cancel = "Step.Cancel";
        public const string Reset = "Step.Reset";
        public const string Save = "Step.Save";
        public const string ShowStepInfo = "Step.ShowInfo";
        public const string SaveSetStep = "Step.SaveSet";

        // Drive. (Drive related commads and actions)
        public const string DownloadAllParameters = "Drive.DownloadAllParameters";
        public const string GoOffline = "Drive.GoOffline";
        public const string GoOfflineWithBoard = "Drive.GoOfflineWithBoard";
        public const string GoOnline = "Drive.GoOnline";
        public const string GoOnlineWithBoard = "Drive.GoOnlineWithBoard";
        public const string Reconnect = "Drive.Reconnect";

        // File. (Project file related commands)
        public const string CloseProject = "File.Close";
        /// <summary>
        /// The constant names and their values do not always match, so look up a command by its
        /// value.
        /// </summary>
        public const string CreteProject = "File.New";
        public const string Exit = "File.Exit";
        public const string OpenProject = "File.Open";
        public const string SaveProject = "File.Save";
        /// <summary>
        /// The value is spelled as it stands. Changing the spelling changes the identifier.
        /// </summary>
        public const string SelectPackage = "File.SelectPacakge";

        // Navigation. (Wizart steps navigation commands)
        public const string MoveToStep = "Navigation.MoveToStep";
        public const string NextStep = "Navigation.NextStep";
        public const string PreviousStep = "Navigation.PreviousStep";

        // Parameters. (Retrieve and store single parameter or all parameters)
        public const string BrowseParameters = "Parameters.Browse";
        public const string ExportParameters = "Parameters.Export";
        /// <summary>
        /// Unlike the rest of its group, this value has no "Parameters." prefix.
        /// </summary>
        public const string DownloadStepParameters = "DownloadStepParameters";

        // Reports. (Report and logging commands)
        public const string CreateReport = "Reprts.CreateReport";
        public const string OpenDailyReport = "Reports.OpenDailyReport";
        public const string ReportCustomizer = "Reports.Customizer";

        // Help. (All thing connected with help)
        public const string OpenManual = "Help.OpenManual";
        public const string OpenUserManual = "Help.OpenUserManual";

        // View. (Views and user interface windows interaction)
        public const string DisplayView = "View.Display";
        public const string LanguageSettings = "View.LanguageSettings";
        public const string PackageManager = "View.PackageManager";
        public const string ShowMessageList = "View.MessageList";
        public const string ShowProjectParameters = "View.ProjectParameters";
        public const string ShowScriptConsole = "View.ScriptConsole";

        // Internal. (Interanl commands)
        public const string DisplayMessages = "Internal.DisplayMessages";
        public const string ReadWriteValue = "Internal.ReadWriteValue";

        // Commands directly invoked
        public const string OpenFile = "OpenFile";
        public const string ShowMessage = "ShowMessage";

        /// <summary>
        /// Like the entries above, this value has no category prefix.
        /// </summary>
        public const string ReportBug = "ReportBug";

        /// <summary>
        /// These two values also carry no category prefix.
        /// </summary>
        public const string ResxToWord = "ResxToWord";
        public const string WordToResx = "WordToResx";

        // The step designer, started from the File menu.
        public const string StepDesigner = "StepDesigner";

        #endregion
    }
}

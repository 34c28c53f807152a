namespace DRAVEVIO.DriveStartup.Controls.Steps.StepContainer
{
    /// <summary>
    /// Ids of the step commands, as the step container binds its buttons to them. Next saves the step
    /// (Save; never in Commissioning, no drive needed), Apply applies it (SaveSet); Read shares Next's command,
    /// as in RefreshCanApplyOrReadWriteCommand; the linked text of a parameter is its read/write dialog.
    /// </summary>
    internal static class CommandIds
    {
        public const string ApplyStepCommandId = DriveStartupCommands.SaveSetStep;
        public const string NextStepCommandId = DriveStartupCommands.Save;
        public const string CancelStepCommandId = DriveStartupCommands.Cancel;
        public const string ReadStepCommandId = DriveStartupCommands.Save;
        public const string ShowLinkedTextId = DriveStartupCommands.ReadWriteValue;
    }
}

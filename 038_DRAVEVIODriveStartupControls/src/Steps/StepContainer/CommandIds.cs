namespace DRAVEVIO.DriveStartup.Controls.Steps.StepContainer
{
    /// <summary>
    /// Ids of the step commands, as the step container binds its buttons to them.
    /// </summary>
    internal static class CommandIds
    {
        public const string ApplyStepCommandId = "CommandApplyWizardStep";
        public const string NextStepCommandId = "CommandNextWizardStep";
        public const string CancelStepCommandId = "CommandCancelWizardStep";
        public const string ReadStepCommandId = "CommandReadWizardStep";
        public const string ShowLinkedTextId = "CommandShowLinkedText";
    }
}

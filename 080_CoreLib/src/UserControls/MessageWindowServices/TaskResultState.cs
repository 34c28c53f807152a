namespace Core.Lib.UserControls.MessageWindowServices
{
    /// <summary>
    /// Task state determines if a task is finished successfully
    /// or not.
    /// </summary>
    public enum TaskResultState
    {
        /// <summary>
        /// Task is not finished so its state is not known
        /// </summary>
        None,

        /// <summary>
        /// Task finished successfully.
        /// </summary>
        Passed,

        /// <summary>
        /// Task finished with failure.
        /// </summary>
        Failed,
        // Names Core deduces the dialog type from.
        Success,
        Warning,
        Error
    }
}

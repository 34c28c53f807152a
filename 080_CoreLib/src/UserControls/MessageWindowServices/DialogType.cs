namespace Core.Lib.UserControls.MessageWindowServices
{
    /// <summary>
    /// Specifies which caption and icon displayed with message window.
    /// </summary>
    public enum DialogType
    {
        /// <summary>
        /// Caption: Information, Icon: Blue info
        /// </summary>
        GeneralInfo,

        /// <summary>
        /// Caption: Warning, Icon: Yellow exclamation mark
        /// </summary>
        CriticalInfo,

        /// <summary>
        /// Caption: Passed, Icon: Green checkmark
        /// </summary>
        Passed,

        /// <summary>
        /// Caption: Failed, Icon: Red cross
        /// </summary>
        Failed,
        // Names Core and other parts show dialogs with.
        Information,
        Warning,
        Error,
        Success,
        None,
        // A question answered with Yes or No.
        YesNo,
        // Dialog kinds Core asks and informs with.
        Question,
        Confirmation,
        Disclaimer,
        Content,
        TwoOptions
    }
}

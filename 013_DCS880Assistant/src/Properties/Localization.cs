/*
 * Fixed English texts for reporting the autotuning result on the field current controller page,
 * kept as literals.
 */
namespace DCS880_Assistant.Properties
{
    /// <summary>
    /// The field current controller page's autotuning texts.
    /// </summary>
    internal static class Localization
    {
        internal const string Message_Autotuning_Finished = "Autotuning finished";
        /// <summary>
        /// The fault and warning texts can be followed by FailedHint, which tells the user to start
        /// the autotuning again.
        /// </summary>
        internal const string Message_Autotuning_FaultRaised = "The drive raised a fault.";
        internal const string Message_Autotuning_WarningRaised = "The drive raised a warning.";
        internal const string Message_Autotuning_FailedHint = "Check the drive and start the autotuning again.";
        internal const string Message_Autotuning_VerifyCurrentValue = "Verify the current value.";
        /// <summary>
        /// {0} takes the detail of why converting the autotuning value failed.
        /// </summary>
        internal const string Error_ConvertingAutotuningValueFailed = "Converting the autotuning value failed: {0}";
    }
}

/*
 * Records the outcome of downloading one parameter: the requested ParameterValue and the canceled
 * flag are fixed at construction, while the written and actual formatted values, error, message
 * and optional min/max limits are filled in later. ToString condenses this into one diagnostic
 * line.
 */
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Core.Api.Parameters
{
    public class ParameterDownloadResult
    {
        #region Constructors

        /// <summary>
        /// Leaves Canceled false; only the two-argument constructor can mark a download as
        /// canceled.
        /// </summary>
        public ParameterDownloadResult(ParameterValue parameter)
        {
            Parameter = parameter;
        }

        public ParameterDownloadResult(ParameterValue parameter, bool canceled)
        {
            Parameter = parameter;
            Canceled = canceled;
        }

        #endregion

        #region Public properties

        public FormattedValue ActualValue { get; set; }

        public bool Canceled { get; private set; }

        public DownloadError Error { get; set; }

        public string ErrorMessage { get; set; }

        /// <summary>
        /// True only when Max is neither null nor empty, so an empty string counts as no upper
        /// limit.
        /// </summary>
        public bool HasMaxDefined
        {
            get { return !string.IsNullOrEmpty(Max); }
        }

        public bool HasMinDefined
        {
            get { return !string.IsNullOrEmpty(Min); }
        }

        public string Max { get; set; }

        public string Min { get; set; }

        public ParameterValue Parameter { get; private set; }

        public FormattedValue WrittenValue { get; set; }

        #endregion

        public override string ToString()
        {
            // Falls back to the requested Parameter.Value when no WrittenValue was set, so
            // "Output" then repeats the input; a null Parameter makes this throw
            // NullReferenceException.
            var writtenValue = WrittenValue != null ? WrittenValue.Value : Parameter.Value;
            return string.Format("Input: {0}, Output:{1}, Error: {2}, Cancel: {3}, ErrorMessage: {4}", Parameter.Address, writtenValue, Error, Canceled, ErrorMessage);
        }
    }
}

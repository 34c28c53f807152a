using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Class LoadAndCompareCommandArgument.
    /// </summary>
    public class LoadAndCompareCommandArgument
    {
        #region Properties

        /// <summary>
        /// Indicates whether the parameter has been set.
        /// 
        /// </summary>
        /// <value><c>true</c> if this instance is set; otherwise, <c>false</c>.</value>
        public bool IsSet
        {
            // Only the two providers are checked, so this is true even when SourceUrl or TargetUrl
            // is null or empty. A comparison needs both sides, so one provider alone still counts
            // as not set.
            get { return SourceProvider != null && TargetProvider != null; }
        }

        /// <summary>
        /// Provider to be used for source in the comparison.
        /// </summary>
        public IParameterSource SourceProvider { get; set; }


        /// <summary>
        /// Source URL for the comparison.
        /// </summary>
        public string SourceUrl { get; set; }


        /// <summary>
        /// Provider to be used as target in the comparison.
        /// </summary>
        public IParameterSource TargetProvider { get; set; }

        /// <summary>
        /// Target URL for the comparison.
        /// </summary>
        public string TargetUrl { get; set; }

        #endregion

    }
}

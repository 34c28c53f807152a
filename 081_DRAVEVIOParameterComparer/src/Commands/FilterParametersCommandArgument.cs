namespace DRAVEVIO.ParameterComparer.Commands
{
    /// <summary>
    /// Class FilterParametersCommandArgument.
    /// Represents the parameter which is passed in for filtering parameters command.
    /// </summary>
    public class FilterParametersCommandArgument
    {
        #region Properties

        /// <summary>
        ///Keyword for filtering the parameters.
        /// </summary>
        /// <value>The value.</value>
        public string Value { get; set; }

        #endregion
    }
}

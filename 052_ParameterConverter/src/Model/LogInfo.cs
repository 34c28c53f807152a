namespace ParameterConverter.Model
{
    /// <summary>
    /// One row of the conversion log. Status sets the row colour in
    /// PickListItemBackgroundConverter: only "Failed", "Warning" and "Altered" are recognised. All
    /// fields are strings, so ReportGenerator writes them as they are.
    /// </summary>
    public class LogInfo
    {
        /// <summary>
        /// Conversion status of the parameter
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// GroupIndxSource of the parameter
        /// </summary>
        public string GroupIndexSourceDrive { get; set; }

        /// <summary>
        /// ParameterNameSource of the parameter
        /// </summary>
        public string ParameterNameSourceDrive { get; set; }

        /// <summary>
        /// ParameterValueSource of the parameter
        /// </summary>
        public string ValueSourceDrive { get; set; }

        /// <summary>
        /// GroupIndxDestination of the parameter
        /// </summary>
        public string GroupIndexDestinationDrive { get; set; }

        /// <summary>
        /// ParameterValueDestination of the parameter
        /// </summary>
        public string ValueDestinationDrive { get; set; }

        /// <summary>
        /// Conversion message of the parameter
        /// </summary>
        public string Message { get; set; }
    }
}

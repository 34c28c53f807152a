namespace DRAVEVIO.Model
{
    /// <summary>
    /// Gets constant values.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// The ARU (Automation Runtime Unit) Board Identifyfier
        /// </summary>
        public const string ARUBoardIdentyfier = "ARU";

        /// <summary>
        /// The CFR data binding prefix which means data binding to XML file
        /// </summary>
        public const string CFRDataBindingPrefix = "{xml}";

        /// <summary>
        /// The constant value of package drive type, which contains CFR package
        /// </summary>
        public const string CFRPackageDriveType = "CFR";

        /// <summary>
        /// The Second constant value of package drive type, which contains CFR package
        /// </summary>
        public const string CFRPackageDriveType2 = "Field Service Report";

        /// <summary>
        /// The check value string.
        /// </summary>
        public const string CheckValue = "Yes";

        /// <summary>
        /// The default view data format.
        /// </summary>
        public const string CommonViewDateFormat = "dd.MM.yyyy";

        /// <summary>
        /// The data loggers folder name.
        /// </summary>
        public const string DataLoggersDirectory = "DataLoggers";

        /// <summary>
        /// The plots folder name.
        /// </summary>
        public const string PlotsDirectory = "Plots";

        /// <summary>
        /// The project identifier prefix master.
        /// </summary>
        public const string ProjectIdentifierPrefixMaster = "Master";

        /// <summary>
        /// The project identifier prefix slave.
        /// </summary>
        public const string ProjectIdentifierPrefixSlave = "Slave";

        /// <summary>
        /// The short date format.
        /// </summary>
        public const string ShortenCommonViewDateFormat = "d.MM.yyyy";

        /// <summary>
        /// The unchecked value string.
        /// </summary>
        public const string UncheckedValue = "No";

        /// <summary>
        /// The standard file extension to indicate a package
        /// </summary>
        public const string PackageFileExtension = "dspack";
    }
}

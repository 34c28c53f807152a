namespace ParameterConverter.Properties
{
    /// <summary>
    /// The converter's file extensions, its mapping database (beside the assembly) and its status texts.
    /// </summary>
    internal static class Resources
    {
        public const string Dcparams = ".dcparams";
        public const string Dcparamsbak = ".dcparamsbak";
        public const string Csv = ".csv";
        public const string DPCDb3 = "\\ParameterConverter.db3";
        public const string ACS800FileAccepted = "File accepted";
        public const string ACS880FileAccepted = "File accepted";
        public const string FileInUse = "The file is in use by another program: ";
    }
}

namespace DRAVEVIO.DriveStartup.Services.Configuration.InvparamLoader
{
    /// <summary>
    /// Represents the type of a configuration element
    /// </summary>
    /// <remarks>the description should be a regular expression to match the starting of the name</remarks>
    public enum ConfigurationOptionElementType
    {
        [DRAVEVIO.DriveStartup.Configuration.Invparam.Pattern(@"\d*")]
        Field,
        /// <summary>
        /// Digits followed by x, so "12x" is a group of fields.
        /// </summary>
        [DRAVEVIO.DriveStartup.Configuration.Invparam.Pattern(@"\d*[x]")]
        FieldsGroup,
        /// <summary>
        /// A leading plus and word characters; the lookbehind rejects names ending in x, which
        /// match OptionsGroup instead.
        /// </summary>
        [DRAVEVIO.DriveStartup.Configuration.Invparam.Pattern(@"\+\w+(?<!x)$")]
        Option,
        [DRAVEVIO.DriveStartup.Configuration.Invparam.Pattern(@"\+\w+[x]")]
        OptionsGroup,
        [DRAVEVIO.DriveStartup.Configuration.Invparam.Pattern(@"[a-zA-Z]{2}[0-9]*")]
        ConfigFileId,
        /// <summary>
        /// Matches any non-empty name, so it works as the catch-all.
        /// </summary>
        [DRAVEVIO.DriveStartup.Configuration.Invparam.Pattern(@".+")]
        Other
    }
}

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Available modes for copying the parameters. 
    /// </summary>
    public enum CopyParametersMode
    {
        /// <summary>
        /// None means no copy source is chosen; ActiveValue uses the drive's active values.
        /// </summary>
        None,
        ActiveValue,
        UserSet
    }
}

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Available modes for copying the parameters when a new user set is added.
    /// </summary>
    public enum AddNewUserSetMode
    {
        /// <summary>
        /// Default adds a user set with no copied values; Parameter and UserSet name the copy
        /// source.
        /// </summary>
        Default,
        Parameter,
        UserSet
    }
}

namespace Core.Modules.ParameterBrowser.UserSets
{
    /// <summary>
    /// Requests made to the virtual drives of the user sets; the request handlers are registered
    /// under these names.
    /// </summary>
    public enum UserSetRequest
    {
        Run,
        Disable,
        Enable
    }
}

namespace Core.Utils
{
    /// <summary>
    ///     States of the application license.
    /// </summary>
    public enum LicenseStates
    {
        /// <summary>
        /// Values are explicit; keep them stable when adding states.
        /// </summary>
        JustActivated = 0,
        Evaluation = 1,
        Inactive = 2,
        Active = 3,
    }
}

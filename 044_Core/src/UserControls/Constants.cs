namespace Core.UserControls
{
    /// <summary>
    /// Log texts of the user controls.
    /// </summary>
    internal static class Constants
    {
        public const string ErrorOccured = "An error occurred while ending the grid edit";
    }
}

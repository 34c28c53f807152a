namespace DRAVEVIO.DriveStartup.Controls.Api.Common
{
    /// <summary>
    /// Possible states of three-state checkbox.
    /// </summary>
    public enum CheckBoxThreeState
    {
        /// <summary>
        /// Value is false
        /// </summary>
        No,
        /// <summary>
        /// Value is true
        /// </summary>
        Yes,
        /// <summary>
        /// Value is null
        /// </summary>
        Unknown
    }
}

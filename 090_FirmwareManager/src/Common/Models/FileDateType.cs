namespace FirmwareManager.Common.Models // Used in xaml
{
    public enum FileDateType
    {
        /// <summary>
        /// Which file timestamp to use for display or sorting.
        /// </summary>
        Created,
        Modified,
        Accessed
    }
}

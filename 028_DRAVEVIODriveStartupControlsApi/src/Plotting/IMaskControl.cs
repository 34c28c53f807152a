namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Provides functionality for set mask on control
    /// </summary>
    public interface IMaskControl
    {
        /// <summary>
        /// Mask the element
        /// </summary>
        /// <param name="message">Text to display</param>
        void Mask(string message);
        /// <summary>
        /// Unmask the element
        /// </summary>
        void UnMask();
    }
}

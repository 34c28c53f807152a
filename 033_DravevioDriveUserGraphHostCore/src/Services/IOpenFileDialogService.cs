namespace Dravevio.DriveUser.GraphHost.Core.Services
{
    /// <summary>
    /// The OpenFileDialogService interface.
    /// </summary>
    public interface IOpenFileDialogService
    {
        /// <summary>
        /// Show the file dialog.
        /// </summary>
        /// <param name="checkFileExists">
        /// Ensure that the file exists or not.
        /// </param>
        /// <param name="multiselect">
        /// Allow to multi select or not.
        /// </param>
        /// <param name="filter">
        /// The filter setting.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        string Show(bool checkFileExists, bool multiselect, string filter);
    }
}

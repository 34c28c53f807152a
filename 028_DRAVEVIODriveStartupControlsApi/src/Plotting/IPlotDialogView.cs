using System;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Provides interface for handling plot dialog
    /// </summary>
    /// <seealso cref="DRAVEVIO.DriveStartup.Controls.Api.Plotting.IMaskControl" />
    public interface IPlotDialogView : IMaskControl
    {
        /// <summary>
        /// Determines whether data is unloading.
        /// </summary>
        /// <returns></returns>
        bool IsDataUnloading { get; }
        /// <summary>
        /// Determines whether data is loading.
        /// </summary>
        bool IsLoadingData { get; }

        /// <summary>
        /// Clears the data
        /// </summary>
        void Clear();


        /// <summary>
        /// Loads the data asynchronously.
        /// </summary>
        /// <param name="onError">The on error.</param>
        /// <param name="completed">The completed.</param>
        void LoadDataAsync(Action<Exception> onError, Action completed);
        /// <summary>
        /// Saves the data.
        /// </summary>
        void SaveData();
        /// <summary>
        /// Saves the data asynchronously.
        /// </summary>
        /// <param name="onError">The on error.</param>
        /// <param name="completed">The completed.</param>
        void SaveDataAsync(Action<Exception> onError, Action completed);
    }
}

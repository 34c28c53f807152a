using System;

namespace DRAVEVIO.DriveStartup.DriveConnectivity.Api.Monitoring
{
    /// <summary>
    /// Provides a possibility to run a reading task periodically.
    /// </summary>
    public interface IReadingTaskManager : IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the reading task is running.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Starts the reading task.
        /// </summary>
        /// <param name="action">The action called periodically.</param>
        void Start(Action<object> action);

        /// <summary>
        /// Stops the reading task.
        /// </summary>
        void Stop();
    }
}

using System;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Utils.Interfaces
{
    /// <summary>
    ///     Service interface to show <see cref="ActionWithProgressDialog" /> with optionally being cancellable.
    /// </summary>
    public interface IActionWithProgressProvider
    {
        /// <summary>
        ///     Shows the dialog with cancel option.
        /// </summary>
        /// <param name="action">Action to be run in parallel.</param>
        /// <param name="title">Title of the window.</param>
        /// <param name="description">Description about the progress that's going to take place.</param>
        /// <param name="lockToolbar">Disables toolbar controls.</param>
        /// <param name="continueOnCapturedContext">Should Drivecomposer force to use target thread to continue execution or not.</param>
        /// <param name="disableLogOff">Should log off be disabled or not.</param>
        /// <typeparam name="T">Type used for task.Result</typeparam>
        /// <returns></returns>
        Task<T> ProgressWithCancellation<T>(
            Func<CancellationToken, Task<T>> action,
            string title,
            string description,
            bool lockToolbar = false,
            bool continueOnCapturedContext = false,
            bool disableLogOff = false);

        /// <summary>
        ///     Shows the dialog with cancel option.
        /// </summary>
        /// <param name="action">Action to be run in parallel.</param>
        /// <param name="title">Title of the window.</param>
        /// <param name="description">Description about the progress that's going to take place.</param>
        /// <param name="lockToolbar">Disables toolbar controls.</param>
        /// <param name="continueOnCapturedContext">Should Drivecomposer force to use target thread to continue execution or not.</param>
        /// <param name="disableLogOff">Should log off be disabled or not.</param>
        /// <typeparam name="T">Type used for task.Result</typeparam>
        /// <returns></returns>
        Task<T> ProgressWithCancellation<T>(
            Func<CancellationToken, T> action,
            string title,
            string description,
            bool lockToolbar = false,
            bool continueOnCapturedContext = false,
            bool disableLogOff = false);

        /// <summary>
        ///     Shows the dialog with cancel option.
        /// </summary>
        /// <param name="action">Action to be run in parallel.</param>
        /// <param name="title">Title of the window.</param>
        /// <param name="description">Description about the progress that's going to take place.</param>
        /// <param name="lockToolbar">Disables toolbar controls.</param>
        /// <param name="continueOnCapturedContext">Should Drivecomposer force to use target thread to continue execution or not.</param>
        /// <param name="disableLogOff">Should log off be disabled or not.</param>
        /// <returns></returns>
        Task ProgressWithCancellation(
            Action<CancellationToken> action,
            string title,
            string description,
            bool lockToolbar = false,
            bool continueOnCapturedContext = false,
            bool disableLogOff = false);

        /// <summary>
        ///     Shows the dialog with cancel option as requested.
        /// </summary>
        /// <param name="action">Action to be run in parallel.</param>
        /// <param name="title">Title of the window.</param>
        /// <param name="description">Description about the progress that's going to take place.</param>
        /// <param name="showCancelButton">Should show cancel button or not.</param>
        /// <param name="lockToolbar">Disables toolbar controls.</param>
        /// <param name="continueOnCapturedContext">Should Drivecomposer force to use target thread to continue execution or not.</param>
        /// <param name="disableLogOff">Should log off be disabled or not.</param>
        /// <typeparam name="T">Type used for task.Result</typeparam>
        /// <returns></returns>
        Task<T> ShowProgress<T>(
            Func<CancellationToken, Task<T>> action,
            string title,
            string description,
            bool showCancelButton,
            bool lockToolbar = false,
            bool continueOnCapturedContext = false,
            bool disableLogOff = false);

        /// <summary>
        ///     Shows the dialog with cancel option as requested.
        /// </summary>
        /// <param name="action">Action to be run in parallel.</param>
        /// <param name="title">Title of the window.</param>
        /// <param name="description">Description about the progress that's going to take place.</param>
        /// <param name="showCancelButton">Should show cancel button or not.</param>
        /// <param name="lockToolbar">Disables toolbar controls.</param>
        /// <param name="continueOnCapturedContext">Should Drivecomposer force to use target thread to continue execution or not.</param>
        /// <param name="disableLogOff">Should log off be disabled or not.</param>
        /// <typeparam name="T">Type used for task.Result</typeparam>
        /// <returns></returns>
        Task<T> ShowProgress<T>(
            Func<CancellationToken, T> action,
            string title,
            string description,
            bool showCancelButton,
            bool lockToolbar = false,
            bool continueOnCapturedContext = false,
            bool disableLogOff = false);

        /// <summary>
        ///     Shows the dialog with cancel option as requested.
        /// </summary>
        /// <param name="action">Action to be run in parallel.</param>
        /// <param name="title">Title of the window.</param>
        /// <param name="description">Description about the progress that's going to take place.</param>
        /// <param name="showCancelButton">Should show cancel button or not.</param>
        /// <param name="lockToolbar">Disables toolbar controls.</param>
        /// <param name="continueOnCapturedContext">Should Drivecomposer force to use target thread to continue execution or not.</param>
        /// <param name="disableLogOff">Should log off be disabled or not.</param>
        /// <returns></returns>
        Task ShowProgress(
            Action<CancellationToken> action,
            string title,
            string description,
            bool showCancelButton,
            bool lockToolbar = false,
            bool continueOnCapturedContext = false,
            bool disableLogOff = false);
    }
}

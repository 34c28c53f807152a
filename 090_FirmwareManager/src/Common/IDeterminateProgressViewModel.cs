/*
 * Declares a bindable, disposable view model for a cancellable job with determinate progress:
 * StartWork begins the work, and CurrentProgress, EstimatedTime and ProgressText describe it while
 * it runs. IsWorkCompleted, HandlerResultValue and ProgressState expose how it ended, and the Show
 * flags tell the view which parts to display.
 */
using Core.Common;
using Microsoft.Practices.Prism.Commands;
using System.ComponentModel;

namespace FirmwareManager.Common
{
    public interface IDeterminateProgressViewModel : INotifyPropertyChanged, System.IDisposable
    {
        DelegateCommand CancelButton { get; set; }
        int CurrentProgress { get; set; }
        uint EstimatedTime { get; set; }
        string EstimatedTimeText { get; set; }
        object HandlerResultValue { get; }         // Read-only

        bool IsWorkCompleted { get; }
        ProgressState ProgressState { get; set; }  // For unhandled exceptions or other unpredicted situations (e.g. no firmware found)
        string ProgressText { get; set; }
        bool ShowCancelButton { get; }             // Read-only
        bool ShowEstimatedTime { get; }            // Read-only
        bool ShowProgressText { get; }             // Read-only
        void StartWork();
    }
}

/*
 * Describes a bindable progress view. StartWork begins the job, and CurrentProgress, ProgressState
 * and the text properties report on it. CancelButton offers cancelling, and HandlerResultValue
 * exposes the outcome once IsWorkCompleted is set.
 */
using System.ComponentModel;
using Core.Common;
using Microsoft.Practices.Prism.Commands;
using System;

namespace FirmwareManager.Common
{
    public interface IDeterminateProgressViewModel : INotifyPropertyChanged, IDisposable
    {
        uint EstimatedTime { get; set; }

        string EstimatedTimeText { get; set; }

        int CurrentProgress { get; set; }

        ProgressState ProgressState { get; set; }

        string ProgressText { get; set; }

        DelegateCommand CancelButton { get; set; }

        bool IsWorkCompleted { get; }

        bool ShowCancelButton { get; }

        bool ShowEstimatedTime { get; }

        bool ShowProgressText { get; }

        object HandlerResultValue { get; }

        void StartWork();
    }
}

/*
 * Declares a collector of task outcomes for one procedure, opened by StartProcedure and closed by
 * FinishProcedure. Each AppendTaskResult records a result, taken either from a progress view model
 * or from an explicit state, using either three per-outcome messages or a task name. It exposes
 * the collected Results and a deduced dialog type.
 */
using Core.Lib.UserControls.MessageWindowServices;
using System.Collections.Generic;

namespace FirmwareManager.Common.Providers
{
    public interface ITaskResultHandler
    {
        DialogType DialogTypeDeduced { get; }
        List<TaskResult> Results { get; }

        void AppendTaskResult(IDeterminateProgressViewModel viewModel, string messageOnSuccess, string messageOnFailure, string messageOnNoResult);

        void AppendTaskResult(IDeterminateProgressViewModel viewModel, string taskName);

        void AppendTaskResult(TaskResultState taskResultState, string messageOnSuccess, string messageOnFailure, string messageOnNoResult);

        void AppendTaskResult(TaskResultState taskResultState, string taskName);

        void FinishProcedure();

        void StartProcedure(bool translateMessages);
    }
}

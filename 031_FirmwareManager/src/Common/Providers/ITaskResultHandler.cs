/*
 * Collects task results and deduces one dialog type from them. StartProcedure opens a run with a
 * flag for translating messages, and FinishProcedure closes it. Each result is taken either from a
 * progress view model or from an explicit TaskResultState, together with either one task name or
 * separate messages for success, failure and no result.
 */
using System.Collections.Generic;
using Core.UserControls.MessageWindowServices;

namespace FirmwareManager.Common.Providers
{
    public interface ITaskResultHandler
    {
        void StartProcedure(bool translateMessages);

        List<TaskResult> Results { get; }

        DialogType DialogTypeDeduced { get; }

        void AppendTaskResult(IDeterminateProgressViewModel viewModel, string messageOnSuccess, string messageOnFailure, string messageOnNoResult);

        void AppendTaskResult(IDeterminateProgressViewModel viewModel, string taskName);

        void AppendTaskResult(TaskResultState taskResultState, string messageOnSuccess, string messageOnFailure, string messageOnNoResult);

        void AppendTaskResult(TaskResultState taskResultState, string taskName);

        void FinishProcedure();
    }
}

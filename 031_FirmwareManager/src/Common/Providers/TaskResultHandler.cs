/*
 * Collects task outcomes over one procedure and exposes them as a result list plus a dialog type.
 * Callers first call StartProcedure, then any of the AppendTaskResult overloads, then
 * FinishProcedure. Entries build up in a working list. FinishProcedure optionally translates each
 * message and publishes the list through Results and DialogTypeDeduced.
 */
using Core.Common;
using Core.Lib.Interface;
using Core.Lib.UserControls.MessageWindowServices;
using System.Linq;
using System.Collections.Generic;

namespace FirmwareManager.Common.Providers
{
    public class TaskResultHandler : ITaskResultHandler
    {
        private readonly IDialogTypeDeducer _dialogTypeDeducer;
        private readonly ILocalizationProvider _localizationProvider;
        /// <summary>
        /// Working list that every AppendTaskResult overload adds to; Results changes only in
        /// StartProcedure and FinishProcedure.
        /// </summary>
        private readonly List<TaskResult> _tempResults;

        /// <summary>
        /// Set by StartProcedure and read only by FinishProcedure, so it applies to the whole
        /// procedure.
        /// </summary>
        private bool _translateMessages;

        public DialogType DialogTypeDeduced { get; private set; }

        public List<TaskResult> Results { get; private set; }

        public TaskResultHandler(ILocalizationProvider localizationProvider, IDialogTypeDeducer dialogTypeDeducer)
        {
            Results = new List<TaskResult>();
            _tempResults = new List<TaskResult>();
            _dialogTypeDeducer = dialogTypeDeducer;
            _localizationProvider = localizationProvider;
        }

        public void AppendTaskResult(IDeterminateProgressViewModel viewModel, string messageOnSuccess, string messageOnFailure, string messageOnNoResult)
        {
            // A null view model adds no entry at all, rather than a failed one.
            if (viewModel == null)
            {
                return;
            }

            // Any progress state other than Succeeded is recorded as Failed, so the no-result
            // message is never chosen here.
            if (viewModel?.ProgressState is ProgressState.Succeeded)
            {
                AppendTaskResult(TaskResultState.Success, messageOnSuccess, messageOnFailure, messageOnNoResult);
            }
            else
            {
                AppendTaskResult(TaskResultState.Failed, messageOnSuccess, messageOnFailure, messageOnNoResult);
            }
        }

        public void AppendTaskResult(TaskResultState taskResultState, string messageOnSuccess, string messageOnFailure, string messageOnNoResult)
        {
            string msg;

            switch (taskResultState)
            {
                case TaskResultState.Success:
                    msg = messageOnSuccess;
                    break;
                case TaskResultState.Failed:
                    msg = messageOnFailure;
                    break;
                // Any state besides Success and Failed uses messageOnNoResult as the entry's
                // message.
                default:
                    msg = messageOnNoResult;
                    break;
            }
            var result = new TaskResult(msg, taskResultState);

            _tempResults.Add(result);
        }

        public void AppendTaskResult(TaskResultState taskResultState, string taskName)
        {
            var result = new TaskResult(taskName, taskResultState);

            _tempResults.Add(result);
        }

        public void AppendTaskResult(IDeterminateProgressViewModel viewModel, string taskName)
        {
            if (viewModel == null)
            {
                return;
            }

            if (viewModel?.ProgressState is ProgressState.Succeeded)
            {
                var result = new TaskResult(taskName, TaskResultState.Success);

                _tempResults.Add(result);
            }
            else
            {
                var result = new TaskResult(taskName, TaskResultState.Failed);

                _tempResults.Add(result);
            }
        }

        public void FinishProcedure()
        {
            List<TaskResult> results;

            if (_translateMessages)
            {
                // Each stored message is the translation key, and each entry keeps its state and
                // position.
                results = _tempResults.Select(e => new TaskResult(_localizationProvider.GetTranslation(e.Message), e.TaskResultState)).ToList();
            }
            else
            {
                // No copy is made, so Results becomes the working list itself.
                results = _tempResults;
            }

            Results = results;
            // The dialog type is deduced from the same list that Results now holds, translated or
            // not.
            DialogTypeDeduced = _dialogTypeDeducer.Deduce(results);

        }

        public void StartProcedure(bool translateMessages)
        {
            // Results is replaced, not cleared, so a list published by an earlier FinishProcedure
            // keeps its entries.
            Results = new List<TaskResult>();
            _tempResults.Clear();

            _translateMessages = translateMessages;
        }
    }
}

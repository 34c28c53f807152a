/*
 * Turns a list of task results into a dialog type: any error gives Error, otherwise any warning
 * gives Warning, otherwise None.
 */
using Core.Lib.UserControls.MessageWindowServices;
using System.Collections.Generic;

namespace Core.UserControls.MessageWindowServices
{
  public class DialogTypeDeducer : IDialogTypeDeducer
  {
    public DialogType Deduce(IList<TaskResult> tasks)
    {
      var taskResultState = TaskResultState.Success;

      if (tasks == null) return DialogType.None;

      foreach (var taskResult in tasks)
        if (taskResult.TaskResultState != TaskResultState.Success)
        {
          if (taskResult.TaskResultState == TaskResultState.Error)
          {
            taskResultState = TaskResultState.Error;
            // Error outranks Warning, so once one is found no later result can change the outcome.
            break;
          }

          if (taskResult.TaskResultState == TaskResultState.Warning) taskResultState = TaskResultState.Warning;
        }

      // A null list returns early, and an empty or all-success list leaves Success, so both give
      // None.
      return taskResultState == TaskResultState.Warning ? DialogType.Warning :
             taskResultState == TaskResultState.Error ? DialogType.Error :
             DialogType.None;
    }
  }
}

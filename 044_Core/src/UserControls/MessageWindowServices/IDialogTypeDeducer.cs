/*
 * Picks one dialog type from a list of task results.
 */
using System.Collections.Generic;

namespace Core.UserControls.MessageWindowServices
{
    public interface IDialogTypeDeducer
    {
        DialogType Deduce(IList<TaskResult> tasks);
    }
}

namespace Core.Lib.UserControls.MessageWindowServices
{
    using System.Collections.Generic;

    /// <summary>
    /// Gets dialog type from task results.
    /// </summary>
    public interface IDialogTypeDeducer
    {
        /// <summary>
        /// Gets dialog type from task results.
        /// </summary>
        /// <param name="tasks">Resulting tasks and subtask that performed by an operation.</param>
        /// <returns><see cref="DialogType"/></returns>
        DialogType Deduce(IList<TaskResult> tasks);
    }
}

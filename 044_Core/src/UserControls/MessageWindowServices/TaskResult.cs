/*
 * Pairs a message with a TaskResultState and converts implicitly both ways with string, so a plain
 * string can be used wherever a TaskResult is expected. Equality and hashing are based on both the
 * state and the message.
 */
namespace Core.UserControls.MessageWindowServices {
    public class TaskResult {
        public TaskResult(string message, TaskResultState taskResultState) {
            this.Message = message;
            this.TaskResultState = taskResultState;
        }

        public string Message { get; set; }

        public TaskResultState TaskResultState { get; set; }

        public static string FromTaskResult(TaskResult result) {
            // A null result and a null message both yield an empty string, never null.
            return result?.Message ?? string.Empty;
        }

        public static implicit operator string(TaskResult result) {
            return FromTaskResult(result);
        }

        /// <summary>
        /// A bare string always becomes a result with state None, so "done" converts to
        /// TaskResult("done", None), and converting back gives "done".
        /// </summary>
        public static implicit operator TaskResult(string message) {
            return ToTaskResult(message);
        }

        public static TaskResult ToTaskResult(string message) {
            return new TaskResult(message, TaskResultState.None);
        }

        /// <summary>
        /// A null or non-TaskResult argument gives false, and messages compare by ordinal string
        /// equality.
        /// </summary>
        public override bool Equals(object obj) {
            TaskResult taskResult = obj as TaskResult;

            if (taskResult != null) {
                if (this.TaskResultState == taskResult.TaskResultState) {
                    return this.Message == taskResult.Message;
                }
            }

            return false;
        }

        public override int GetHashCode() {
            // A null message contributes 0, so objects that are equal under Equals get the same
            // hash.
            return this.TaskResultState.GetHashCode() ^ (this.Message?.GetHashCode() ?? 0);
        }
    }
}

/*
 * Pairs a message with a TaskResultState and converts the pair implicitly to and from plain
 * strings. A string becomes a result with state None, and a result becomes its message. Equality
 * and hashing both use the state and the message.
 */
namespace Core.Lib.UserControls.MessageWindowServices
{
    public class TaskResult
    {
        private string _message;
        private TaskResultState _taskResultState;

        public TaskResult(
            string message,
            TaskResultState taskResultState
        )
        {
            TaskResultState = taskResultState;
            Message = message;
        }

        public string Message
        {
            get { return _message; }
            set { _message = value; }
        }

        public TaskResultState TaskResultState
        {
            get { return _taskResultState; }
            set { _taskResultState = value; }
        }

        public static string FromTaskResult(TaskResult result)
        {
            // A null result and a null message both give an empty string. Converting back
            // therefore produces an empty message, not null.
            return result?.Message ?? string.Empty;
        }

        public static implicit operator string(TaskResult result)
        {
            return FromTaskResult(result);
        }

        public static implicit operator TaskResult(string message)
        {
            return ToTaskResult(message);
        }

        public static TaskResult ToTaskResult(string message)
        {
            return new TaskResult(message, TaskResultState.None);
        }

        public override bool Equals(object obj)
        {
            TaskResult taskResult = obj as TaskResult;

            if (taskResult != null)
            {
                if (TaskResultState != taskResult.TaskResultState) return false;

                // String == compares by value, so two null messages are equal here.
                return Message == taskResult.Message;
            }

            return false;
        }

        public override int GetHashCode()
        {
            // A null message hashes as 0, which stays consistent with Equals treating two nulls as
            // equal.
            return TaskResultState.GetHashCode() ^ (Message?.GetHashCode() ?? 0);
        }
    }
}

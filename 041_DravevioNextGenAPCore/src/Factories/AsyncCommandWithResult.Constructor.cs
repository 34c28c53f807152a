/*
 * Hooks the worker's start and finish events to the command's handlers once, at creation.
 */
namespace Dravevio.NextGenAP.Core.Factories
{
    public partial class AsyncCommandWithResult<TResult>
    {
        private AsyncCommandWithResult()
        {
            Worker.DoWork += Worker_DoWork;
            Worker.RunWorkerCompleted += Worker_RunWorkerCompleted;
        }
    }
}

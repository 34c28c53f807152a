using System;
using System.Windows.Input;

namespace Dravevio.NextGenAP.Core.Interfaces
{
    /// <summary>
    /// Called before a command runs; setting the token's IsCanceled stops the run.
    /// </summary>
    public delegate void PreviewDelegate(CommandCancelationToken cancelationToken);

    public class CommandCancelationToken
    {
        public bool IsCanceled { get; set; }
    }

    public interface IAsyncCommandWithResult<TResult> : ICommand
    {
        Action<TResult> Completed { get; set; }

        PreviewDelegate Preview { get; set; }

        TResult ExecuteSync();

        void RaiseCanExecuteChanged();
    }
}

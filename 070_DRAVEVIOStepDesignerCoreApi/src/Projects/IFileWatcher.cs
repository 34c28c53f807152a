/*
 * Declares a watcher that starts on a file name with NotifyFilters, stops, reports Enabled, and
 * takes callbacks receiving the watcher.
 */
using System.IO;

namespace DRAVEVIO.StepDesigner.Core.Api.Projects
{
    public interface IFileWatcher
    {
        bool Enabled { get; }

        void Start(string filename, NotifyFilters filters);
        void Stop();

        void Subscribe(System.Action<IFileWatcher> onChangeAction);
    }
}

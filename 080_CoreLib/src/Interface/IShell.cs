/*
 * Main window, exposing its WPF Dispatcher for work on the UI thread, a title, key bindings, a
 * polling interval, and show and close calls.
 */
using System.Windows.Input;
using System.Windows.Threading;

namespace Core.Lib.Interface
{
    public interface IShell
    {
        Dispatcher Dispatcher { get; }
        string Title { get; set; }

        void CloseWindow();
        void ForceCloseView();
        void RegisterKeyCommand(InputBinding inputBinding);
        void SetPollingInterval(int interval);
        void SetWorkspaceTitle(string title);
        bool ShowView();
    }
}

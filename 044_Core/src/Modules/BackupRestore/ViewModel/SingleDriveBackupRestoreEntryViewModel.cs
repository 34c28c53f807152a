using Core.Lib.Interface;
using Core.Lib.Threading;
using Core.Modules.BackupRestore.View;
using System.Windows;
using System.Windows.Controls;

namespace Core.Modules.BackupRestore.ViewModel
{
    public class SingleDriveBackupRestoreEntryViewModel : SingleDriveBackupRestoreViewModel
    {
        private readonly IDispatcherProxy _dispatcher;
        private readonly BackupSingleView _view;

        public override IView View => _view;


        public void Restore(string path)
        {
            // Restores from the given file with the flag off and no further argument.
            this.Restore(path, false, null);
        }


        protected override void DisableView(bool disable)
        {
            // BeginInvoke queues the change on the dispatcher thread, so the view's enabled state
            // may update after this method returns; callers on worker threads must not touch the
            // view directly.
            _dispatcher.BeginInvoke(() => _view.IsEnabled = !disable);
        }


        protected override void Dispose(bool disposing)
        {
            if (_view != null)
            {
                // Clearing DataContext drops the view's bindings to this model before base
                // disposal runs.
                _view.DataContext = null;
            }

            base.Dispose(disposing);
        }


        protected override void RefreshButtons()
        {
            _dispatcher.BeginInvoke(() => { _view.RefreshButtonsAvailability(); });
        }
    }
}

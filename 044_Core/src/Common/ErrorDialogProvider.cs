/*
 * Shows a general error dialog on the dispatcher thread and returns its result, re-entering
 * through Invoke when called from another thread. Creation falls back from a parented dialog to an
 * unparented one, then to null; a null dialog, a null result or any exception yields true.
 */
using Core.Controls;
using Core.Lib.Threading;
using Core.UserControls.Dialogs;
using Core.Lib.Utils;

namespace Core.Common
{
    public class ErrorDialogProvider : IErrorDialogProvider
    {
        private readonly IDispatcherProxy _dispatcher;

        public ErrorDialogProvider(IDispatcherProxy dispatcherProxy)
        {
            _dispatcher = dispatcherProxy;
        }

        public bool ShowDialog(bool willCloseApplication)
        {
            // Marshalling the call means the dialog is always created on the dispatcher's thread.
            if (!_dispatcher.CheckAccess())
                return _dispatcher.Invoke(() => ShowDialog(willCloseApplication));

            try
            {
                using (var dialog = CreateGeneralErrorDialog(willCloseApplication))
                {
                    return dialog?.CreateCustomWindow(null, true, true) ?? true;
                }
            }
            catch { return true; }
        }

        private GeneralErrorDialog CreateGeneralErrorDialog(bool willCloseApplication)
        {
            try
            {
                var dialog = new GeneralErrorDialog(willCloseApplication);
                dialog.ParentWindow = Helpers.MainWindow;
                return dialog;
            }
            catch 
            {
                // This retries without a parent window when creation or parenting failed.
                try { return new GeneralErrorDialog(willCloseApplication); }
                catch
                {
                    return null;
                }
            }
        }
    }
}

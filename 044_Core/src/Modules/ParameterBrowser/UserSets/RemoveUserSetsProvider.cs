/*
 * Shows a modal dialog for removing user sets and keeps the identifiers it returns. ShowDialog
 * opens the window over the main window, sets up its view model with the identifiers and
 * subscribes to its result event. When a non-null result arrives, the provider unsubscribes,
 * stores the list in UserSetsToBeRemoved, then raises Closed.
 */
using System;
using System.Collections.Generic;
using Core.UserControls.WindowServices;
using System.Windows;
using Core.Lib.Utils;
namespace Core.Modules.ParameterBrowser.UserSets
{
    public class RemoveUserSetsProvider : IRemoveUserSetsProvider
    {
        private readonly IWindowService windowService;

        public RemoveUserSetsProvider(IWindowService windowService)
        {
            this.windowService = windowService;
        }

        public event EventHandler Closed;

        public List<int> UserSetsToBeRemoved { get; private set; }

        public bool? ShowDialog(List<int> userSetsIdentifiers)
        {
            // The lambda sets up the dialog's view model before it is shown; the window service's
            // result is returned unchanged.
            return windowService.ShowDialog<RemoveUserSetsDialogWindow, IRemoveUserSetsViewModel>(x => OnAddSourceDownloadSetting(x, userSetsIdentifiers), Helpers.MainWindow);
        }

        private void OnAddSourceDownloadSetting(IRemoveUserSetsViewModel viewModel, List<int> userSetsIdentifiers)
        {
            if (viewModel != null)
            {
                viewModel.Initialize(userSetsIdentifiers);
                viewModel.DialogResultReceived += OnRemoveUserSetDialogResultReceived;
            }
        }

        private void OnRemoveUserSetDialogResultReceived(object sender, RemoveUserSetsEventArgs e)
        {
            // Detaching first means each subscription handles at most one result.
            RemoveEventHandling(sender);
            HandleWindowClosed(e);
        }

        private void RemoveEventHandling(object sender)
        {
            if (sender is IRemoveUserSetsViewModel removeUserSetsViewModel)
            {
                removeUserSetsViewModel.DialogResultReceived -= OnRemoveUserSetDialogResultReceived;
            }
        }

        private void HandleWindowClosed(RemoveUserSetsEventArgs e)
        {

            if (e != null)
            {
                // Set before Closed fires so listeners can read it; a null e keeps the old list
                // and raises nothing.
                UserSetsToBeRemoved = e.UserSetsToBeRemoved;
                InvokeClosedEvent();
            }
        }

        private void InvokeClosedEvent()
        {
            // Copying to a local keeps the handler from becoming null between the check and the
            // call; listeners get null event args.
            EventHandler handler = Closed;
            if (handler == null) return;
            handler(this, null);
        }
    }
}

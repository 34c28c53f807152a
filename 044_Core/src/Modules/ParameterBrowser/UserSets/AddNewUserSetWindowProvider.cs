/*
 * Opens the add-user-set dialog as a modal window over the main window and relays its outcome. The
 * window service creates the dialog and passes its view model to a callback, which initializes it
 * with the existing identifiers and the limit, then subscribes to its result event. When a result
 * arrives, the handler unsubscribes, copies the new identifier, mode and source identifier into
 * read-only properties, and raises Closed.
 */
using Core.Lib.Utils;
using Core.UserControls.WindowServices;
using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    internal class AddNewUserSetWindowProvider : IAddNewUserSetWindowProvider
    {
        private readonly IWindowService windowService;

        private EventHandler? closed;
        public event EventHandler? Closed
        {
            add => closed += value;
            remove => closed -= value;
        }

        private int addedUserSetIdentifier;
        public int AddedUserSetIdentifier
        {
            get => addedUserSetIdentifier;
            private set => addedUserSetIdentifier = value;
        }

        private AddNewUserSetMode selectedMode;
        public AddNewUserSetMode SelectedMode
        {
            get => selectedMode;
            private set => selectedMode = value;
        }

        private int sourceUserSetIdentifier;
        public int SourceUserSetIdentifier
        {
            get => sourceUserSetIdentifier;
            private set => sourceUserSetIdentifier = value;
        }

        public AddNewUserSetWindowProvider(IWindowService windowService)
        {
            this.windowService = windowService;
        }

        /// <summary>
        /// The returned value is whatever the window service reports for the modal dialog; the
        /// result properties are filled only through the view model's result event, not from this
        /// return value.
        /// </summary>
        public bool? ShowDialog(List<int> userSetsIdentifiers, int maxUserSetsCount, int? newUserSetIdentifier = null) =>
            windowService.ShowDialog<AddNewUserSetDialogWindow, IAddNewUserSetViewModel>(x =>
                InitializeWindowCallback(x, userSetsIdentifiers, maxUserSetsCount, newUserSetIdentifier), Helpers.MainWindow);

        private void UserSetDialogWindowClosedHandler(object? sender)
        {
            if (sender is IAddNewUserSetViewModel viewModel)
                viewModel.DialogResultReceived -= AddNewUserSetViewModel_DialogResultReceived;
        }

        private void InitializeWindowCallback
            (object? sender, List<int> userSetsIdentifiers, int maxUserSetsCount, int? newUserSetIdentifier)
        {
            // Setup and subscription happen only when the callback receives an
            // IAddNewUserSetViewModel; otherwise nothing is subscribed and Closed is not raised
            // for that dialog.
            if (sender is IAddNewUserSetViewModel viewModel)
            {
                viewModel.Initialize(userSetsIdentifiers, maxUserSetsCount, newUserSetIdentifier);
                viewModel.DialogResultReceived += AddNewUserSetViewModel_DialogResultReceived;
            }
        }

        private void SetEventArgsData(AddNewUserSetEventArgs? e)
        {
            // A null result keeps the previous property values and raises no Closed event.
            if (e == null)
                return;

            AddedUserSetIdentifier = e.NewUserSetIdentifier;
            SelectedMode = e.AddNewUserSetMode;
            SourceUserSetIdentifier = e.SelectedUserSetIdentifier;
            InvokeClosedEvent();
        }

        private void InvokeClosedEvent() => closed?.Invoke(this, null);

        private void AddNewUserSetViewModel_DialogResultReceived(object? sender, AddNewUserSetEventArgs e)
        {
            // Detaching first, when the sender is the subscribed view model, means each
            // subscription handles at most one result.
            UserSetDialogWindowClosedHandler(sender);
            SetEventArgsData(e);
        }
    }
}

/*
 * Opens the copy-parameters dialog through a window service and turns the dialog's result into
 * readable state plus a Closed notification. ShowDialog hands Initialize to the window service as
 * its setup callback, which loads the view model and subscribes to its result event. When a result
 * arrives, the handler unsubscribes, copies the source and target settings into the properties,
 * then raises Closed.
 */
using Core.Lib.Utils;
using Core.UserControls.WindowServices;
using System;
using System.Collections.Generic;

namespace Core.Modules.ParameterBrowser.UserSets
{
    public class CopyParametersWindowProvider : ICopyParametersWindowProvider
    {
        #region Attributes

        /// <summary>
        /// Supplied by the constructor and used only by ShowDialog; the constructor does not check
        /// it for null.
        /// </summary>
        private readonly IWindowService _windowService;

        #endregion Attributes

        #region Events

        public event EventHandler Closed;

        #endregion Events

        #region Properties

        /// <summary>
        /// The four copy properties keep their defaults until a result with non-null arguments
        /// arrives, and each later result overwrites them; read them in a Closed handler to get the
        /// chosen values.
        /// </summary>
        public CopyParametersMode SourceCopyMode
        {
            get;
            private set;
        }

        public int SourceUserSetIdentifier
        {
            get;
            private set;
        }

        public CopyParametersMode TargetCopyMode
        {
            get;
            private set;
        }

        public int TargetUserSetIdentifier
        {
            get;
            private set;
        }

        #endregion Properties

        #region Constructor

        public CopyParametersWindowProvider(IWindowService windowService)
        {
            _windowService = windowService;
        }

        #endregion Constructor

        #region Methods

        public bool? ShowDialog(List<int> userSetsIdentifiers, bool isMasterDriveOffline)
        {
            // The return value comes from the window service; the properties below are filled only
            // through the result event, not from this value.
            return _windowService.ShowDialog<CopyParametersDialogWindow, ICopyParametersViewModel>(x => Initialize(x, userSetsIdentifiers, isMasterDriveOffline), Helpers.MainWindow);
        }

        private void Disconnect(object sender)
        {
            ICopyParametersViewModel viewModel = sender as ICopyParametersViewModel;

            if (viewModel == null)
            {
                return;
            }
            // Unsubscribing here means a view model reports to this provider once per Initialize;
            // a sender of another type is ignored.
            viewModel.DialogResultReceived -= OnDialogResultReceived;
        }

        private void Initialize(object sender, List<int> userSetsIdentifiers, bool isMasterDriveOffline)
        {

            ICopyParametersViewModel viewModel = sender as ICopyParametersViewModel;

            if (viewModel != null)
            {
                viewModel.Initialize(userSetsIdentifiers, isMasterDriveOffline);
                viewModel.DialogResultReceived += OnDialogResultReceived;
            }
        }

        private void OnCloseRequested(CopyParametersEventArgs e)
        {
            // Null arguments leave the properties unchanged and suppress Closed.
            if(e is null)
            {
                return;
            }
            SourceCopyMode = e.SourceCopyMode;
            SourceUserSetIdentifier = e.SourceUserSetIdentifier;
            TargetCopyMode = e.TargetCopyMode;
            TargetUserSetIdentifier = e.TargetUserSetIdentifier;
            // Raised only after all four properties are set, so handlers see a consistent set of
            // values.
            OnClosed();
        }

        private void OnClosed()
        {
            EventHandler eventHandler = Closed;
            if (eventHandler == null)
            {
                return;
            }
            // Handlers receive null rather than EventArgs.Empty.
            eventHandler(this, null);
        }

        private void OnDialogResultReceived(object sender, CopyParametersEventArgs e)
        {
            Disconnect(sender);
            OnCloseRequested(e);
        }
        #endregion Methods
    }
}

namespace Apps.EntryLevel
{
    using System.Windows;

    using Core;
    using Core.Lib.Utils;
    using Core.Properties;
    using Core.Services;
    using Core.UserControls.Dialogs;

    using Unity;

    /// <summary>
    /// Defines the <see cref="ConnectionTypeSelector" />
    /// </summary>
    internal class ConnectionTypeSelector : IConnectionTypeSelector
    {
        /// <summary>
        /// Defines the unityContainer
        /// </summary>
        private readonly IUnityContainer unityContainer;

        /// <summary>
        /// Defines the coreSettings
        /// </summary>
        private readonly ICoreSettings coreSettings;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionTypeSelector"/> class.
        /// </summary>
        /// <param name="container">The container<see cref="IUnityContainer"/></param>
        /// <param name="coreSettings">The coreSettings<see cref="ICoreSettings"/></param>
        public ConnectionTypeSelector(IUnityContainer container, ICoreSettings coreSettings)
        {
            this.unityContainer = container;
            this.coreSettings = coreSettings;
        }

        /// <summary>
        /// Gets the Version
        /// </summary>
        public DriveUserVersion Version => DriveUserVersion.Entry;

        /// <summary>
        /// The SelectConnection
        /// </summary>
        /// <param name="parent">The parent<see cref="Window"/></param>
        /// <returns>The <see cref="ConnectionEnum"/></returns>
        public ConnectionEnum SelectConnection(Window parent)
        {
            // Handle dafault parameters from parser
            if (GlobalInfo.Args.ABStartUpArgs.IsActive)
            {
                // Automation start arguments are switched off before any dialog opens, so the
                // connection choice always comes from the user rather than from parsed startup
                // arguments.
                GlobalInfo.Args.DisableAutomationBuilderStartupUpArgs();
            }

            // A false result from the first-run dialog skips the connection menu entirely and
            // returns Connected.
            if (this.ShowFirstDialog(parent))
            {
                // Show menu dialog....
                return this.ConnectionSelection(parent);
            }

            return ConnectionEnum.Connect;
        }

        /// <summary>
        /// The ShowFirstDialog
        /// </summary>
        /// <param name="e">The e<see cref="Window"/></param>
        /// <returns>The <see cref="bool"/></returns>
        private bool ShowFirstDialog(Window e)
        {
            // No dialog
            if (!this.coreSettings.FirstTime)
            {
                // When FirstTime is false no first-run dialog is shown and the flow goes straight
                // to the connection menu.
                return true;
            }

            // Declared outside the try so the finally block can dispose it; it stays null if
            // Resolve throws, which the null-conditional call handles.
            IFirstTimeDialog dialog = null;
            try
            {
                dialog = this.unityContainer.Resolve<IFirstTimeDialog>();
                dialog.ParentWindow = e;
                return dialog.ShowDialog();
            }
            finally
            {
                // Runs on a normal return and on an exception from Resolve, the property setter or
                // ShowDialog.
                dialog?.Dispose();
            }
        }

        /// <summary>
        /// The ConnectionSelection
        /// </summary>
        /// <param name="e">The e<see cref="Window"/></param>
        /// <returns>The <see cref="ConnectionEnum"/></returns>
        private ConnectionEnum ConnectionSelection(Window e)
        {
            using (var dialog = this.unityContainer.Resolve<IConnectionSelectionDialog>())
            {
                dialog.ParentWindow = e;
                var dataModel = this.unityContainer.Resolve<IConnectionDialogViewModel>();
                // The view model is initialized with this selector's Version (Entry) before it
                // is bound, so the dialog offers the choices for that edition.
                dataModel.Initialize(this.Version);
                dialog.DataContext = dataModel;
                return dialog.ShowDialog(450);
            }
        }
    }
}

using System;
using System.Windows;
using Core;
using Core.Lib.Interface;
using Core.Lib.Utils;
using Core.Services;
using Core.UserControls.Dialogs;
using Core.Utils;
using Core.Utils.Interfaces;
using Unity;

namespace Apps.ProLevel
{
    internal class ConnectionTypeSelector : IConnectionTypeSelector
    {
        private readonly IUnityContainer container;

        private readonly ILicenseManager licenseManager;

        private readonly IMessageWindowProvider messageWindowProvider;

        public ConnectionTypeSelector(IUnityContainer container, ILicenseManager licenseManager, IMessageWindowProvider messageWindowProvider)
        {
            this.container = container;
            this.licenseManager = licenseManager;
            this.messageWindowProvider = messageWindowProvider;
        }

        public DriveUserVersion Version => DriveUserVersion.Pro;

        public ConnectionEnum SelectConnection(Window parent)
        {
            ConnectionEnum result = default(ConnectionEnum);

            IABStartUpAttributes args = GlobalInfo.Args.ABStartUpArgs;

            // The licence check applies only to a normal launch; under an external automation
            // tool's start-up arguments it is skipped entirely.
            if (!args.ABStartUpGiven)
            {
                // A failed check returns the fallback it wrote into result: Connect, without the
                // licensed modules.
                if (!CheckLicense(parent, ref result))
                {
                    return result;
                }
            }

            if (args.ABStartUpGiven)
            {
                // An inactive automation start-up neither tags the window title nor honours
                // StartUpMode.
                if (!args.IsActive)
                {
                    return ConnectionEnum.Connect;
                }

                var mainWindow = Helpers.MainWindow;
                mainWindow.Title += args.TitleNotification;

                // The instance identifier is appended after the title notification, so several
                // automation-started windows can be told apart.
                if (!string.IsNullOrEmpty(args.InstanceIdentifier))
                {
                    mainWindow.Title += args.InstanceIdentifier;
                }

                // Any start-up mode other than the enum default opens offline; the default mode
                // connects.
                if (args.StartUpMode != default(ABStartUpMode))
                {
                    return ConnectionEnum.Offline;
                }

                return ConnectionEnum.Connect;
            }

            // Only a null list counts as "no files"; an empty but non-null list still opens
            // offline.
            if (GlobalInfo.Args.FilesToOpen != null)
            {
                return ConnectionEnum.Offline;
            }

            return ShowConnectionSelectionDialog(parent);
        }

        private bool CheckLicense(Window parent, ref ConnectionEnum result)
        {
            string message = null;
            LicenseStates licenseStates = licenseManager.CheckLicense(parent, out message);

            // The licence manager's message is shown even when the licence is valid.
            if (!string.IsNullOrEmpty(message))
            {
                messageWindowProvider.ShowDialog(parent, message);
            }

            // Inactive: no licence, or the trial has expired (the licence manager has no separate
            // expired state).
            if (licenseStates == LicenseStates.Inactive)
            {
                result = ConnectionEnum.Connect;
                return false;
            }

            return true;
        }

        private ConnectionEnum ShowConnectionSelectionDialog(Window parent)
        {
            // The dialog is disposed when the selection returns.
            using (IConnectionSelectionDialog connectionSelectionDialog= container.Resolve<IConnectionSelectionDialog>())
            {
                connectionSelectionDialog.ParentWindow = parent;
                IConnectionDialogViewModel connectionDialogViewModel= container.Resolve<IConnectionDialogViewModel>();
                connectionDialogViewModel.Initialize(Version);
                connectionSelectionDialog.DataContext = connectionDialogViewModel;
                // The connection chosen in the dialog is returned unchanged.
                return connectionSelectionDialog.ShowDialog(450);
            }
        }
    }
}

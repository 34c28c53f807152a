/*
 * Uploads a drive's service event and its maintained-component updates to a remote installed-base
 * service through a REST connector, with localized dialogs reporting most outcomes. Send checks
 * connectivity and initializes both factories from the wizard provider and the input args. It then
 * builds an event and a component list and passes the browser and pre-sending checks before
 * uploading. Each upload runs inside the progress provider with a cancellation token, and the
 * connector turns the returned results into an error message, where a non-empty message stops the
 * flow. Dispose releases the injected disposable dependencies once and clears the references.
 */
using DRAVEVIO.Drives.DriveBase;
using DRAVEVIO.Drives.DriveBase.DataContracts.Component;
using DRAVEVIO.Drives.DriveBase.DataContracts.Reporting;
using Core.CustomWizard.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces;
using Core.Modules.DrivesInstalledBase.Interfaces.ExternalTypes;
using Core.Modules.DrivesInstalledBase.Interfaces.Rest;
using Core.Modules.DrivesInstalledBase.Models;
using Core.Lib.Localization;
using Core.Lib.OperatingSystem;
using Core.Lib.Interface;
using Core.Lib.Xml;
using Core.Utils.Interfaces;
using ILogger = Core.Lib.Interface.ICustomLogger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Core.Modules.DrivesInstalledBase.Providers
{
    internal class ServiceEventDibSender : IDisposable, IServiceEventDibSender
    {
        /// <summary>
        /// The literal text of this constant is what string.Format inserts into the translated
        /// messages below.
        /// </summary>
        private const string ProductName = "ProductName";

        /// <summary>
        /// This is the only dependency that Dispose neither disposes nor clears.
        /// </summary>
        private readonly IInternetConnectionValidator _internetConnectionValidator;
        private IActionWithProgressProvider _actionWithProgressProvider;
        private IDibRestConnector _dibRestConnector;
        /// <summary>
        /// Set at the end of the first Dispose(true) or Dispose(false) call, so any later call does
        /// nothing.
        /// </summary>
        private bool _disposed;
        private IDriveComposerServiceEventFactory _driveComposerServiceEventFactory;
        private LocalizationProvider _localizationProvider;
        private ILogger _logger;
        private IMaintainedComponentFactory _maintainedComponentFactory;
        private IMessageWindowProvider _messageWindowProvider;
        private IXmlDataProvider _xmlDataProvider;

        public ServiceEventDibSender(IDriveComposerServiceEventFactory driveComposerServiceEventFactory,
            IDibRestConnector dibRestConnector, IActionWithProgressProvider actionWithProgressProvider,
            LocalizationProvider localizationProvider, IMessageWindowProvider messageWindowProvider,
            IMaintainedComponentFactory maintainedComponentFactory, IXmlDataProvider xmlDataProvider, IInternetConnectionValidator internetConnectionValidator, ILogger logger)
        {
            _messageWindowProvider = messageWindowProvider;
            _logger = logger;
            _internetConnectionValidator = internetConnectionValidator;
            _driveComposerServiceEventFactory = driveComposerServiceEventFactory;
            _actionWithProgressProvider = actionWithProgressProvider;
            _dibRestConnector = dibRestConnector;
            _maintainedComponentFactory = maintainedComponentFactory;
            _xmlDataProvider = xmlDataProvider;
            _localizationProvider = localizationProvider;
        }

        /// <summary>
        /// Returns true only when every payload the factories produced was sent without an error
        /// message. Otherwise it returns false, usually after showing a dialog.
        /// </summary>
        public async Task<bool> Send(IWizardComponentValueProvider provider,
            DibSenderInputArgs args)
        {
            if (_internetConnectionValidator.IsConnected())
            {
                // The factories must be initialized before Create is called. A null provider or
                // empty args returns false here without showing any dialog.
                if (!InitializeFactoryProviders(provider, args)) return false;
                DriveComposerServiceEvent dcServiceEvent = _driveComposerServiceEventFactory.Create();
                List<MaintainedComponent> components = _maintainedComponentFactory.Create();
                // Reports an error only when both are null. If just one exists, only that one is
                // sent: for example, a null event with a non-null component list uploads only the
                // components.
                if (dcServiceEvent == null && components == null)
                {
                    string title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleError);
                    string msg = _localizationProvider.GetTranslation(Translation.ErrorNoEventsToSend);
                    _messageWindowProvider.ShowDialog(msg, title, MessageBoxButton.OK, MessageBoxImage.Error);
                    return false;
                }

                // This check and the pre-sending wizard below return false without a dialog of
                // their own.
                if (!_dibRestConnector.IsBrowserAcceptable())
                {
                    return false;
                }

                if (!_dibRestConnector.ShowPreSendingWizard(true, true))
                {
                    return false;
                }

                try
                {
                    // The event goes first. If it fails, the components are never sent, and its
                    // error dialog has already been shown.
                    if (dcServiceEvent != null)
                    {
                        if (!await SendDcServiceEvent(dcServiceEvent))
                        {
                            return false;
                        }
                    }

                    if (components != null)
                    {
                        if (!await SendComponents(components, args))
                        {
                            return false;
                        }
                    }

                    // Reached only after both optional uploads succeeded, or were skipped because
                    // their payload was null.
                    string title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleWarning);
                    string msg = string.Format(_localizationProvider.GetTranslation(Translation.DcServiceEventSuccess), ProductName);
                    _messageWindowProvider.ShowDialog(msg, title, MessageBoxButton.OK, MessageBoxImage.Information);
                    return true;
                }
                catch (TaskCanceledException)
                {
                    // Cancelling through the progress provider surfaces here as
                    // TaskCanceledException. This handler must come before the general Exception
                    // catch, which would otherwise take it.
                    string title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleWarning);
                    string msg = _localizationProvider.GetTranslation(Translation.SendingWasCanceled);
                    _messageWindowProvider.ShowDialog(msg, title, MessageBoxButton.OK, MessageBoxImage.Information);
                    return false;
                }
                catch (Exception e)
                {
                    // Any other failure during sending is logged with its full text, including the
                    // stack trace. The user sees the login-page message.
                    _logger.Error(e.ToString());
                    string title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleWarning);
                    string msg = string.Format(_localizationProvider.GetTranslation(Translation.ErrorGetRestLoginPage), ProductName);
                    _messageWindowProvider.ShowDialog(msg, title, MessageBoxButton.OK,
                        MessageBoxImage.Information); 
                    return false;
                }
            }
            else
            {
                // Offline: nothing is initialized, created or sent.
                string title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleError);
                string msg = string.Format(_localizationProvider.GetTranslation(Translation.InternetRequired), ProductName);
                _messageWindowProvider.ShowDialog(msg, title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
        }

        public void Dispose()
        {
            // Runs the disposing path. The class has no finalizer, so Dispose(false) is reached
            // only through a derived class.
            Dispose(true);
        }

        /// <summary>
        /// Disposes the XML provider, the message window, the connector and both factories, and
        /// nulls each field after disposing it. The progress provider, localization provider and
        /// logger are only dropped, not disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_xmlDataProvider != null)
                    {
                        _xmlDataProvider.Dispose();
                        _xmlDataProvider = null;
                    }

                    if (_messageWindowProvider != null)
                    {
                        _messageWindowProvider.Dispose();
                        _messageWindowProvider = null;
                    }

                    if (_dibRestConnector != null)
                    {
                        _dibRestConnector.Dispose();
                        _dibRestConnector = null;
                    }

                    if (_driveComposerServiceEventFactory != null)
                    {
                        _driveComposerServiceEventFactory.Dispose();
                        _driveComposerServiceEventFactory = null;
                    }

                    if (_maintainedComponentFactory != null)
                    {
                        _maintainedComponentFactory.Dispose();
                        _maintainedComponentFactory = null;
                    }

                    _actionWithProgressProvider = null;
                    _localizationProvider = null;
                    _logger = null;
                }

                _disposed = true;
            }
        }

        /// <summary>
        /// Validates the inputs before touching either factory. If validation fails, neither
        /// factory is initialized and Send stops.
        /// </summary>
        private bool InitializeFactoryProviders(IWizardComponentValueProvider provider, DibSenderInputArgs args)
        {
            if (provider == null) return false;
            if (DibSenderInputArgs.IsNullOrEmpty(args)) return false;
            _driveComposerServiceEventFactory.Initialize(provider, args);
            _maintainedComponentFactory.Initialize(provider, args);
            return true;
        }

        /// <summary>
        /// Sends the components one at a time, awaiting each one before the next. Each send uses
        /// the same drive serial number from args. Results from all sends are pooled, so a failure
        /// on one component does not stop the later ones, and at most one error dialog is shown at
        /// the end.
        /// </summary>
        private async Task<bool> SendComponents(List<MaintainedComponent> components,
            DibSenderInputArgs args)
        {
            List<Result> results = new List<Result>();
            foreach (MaintainedComponent component in components)
            {
                // ProgressWithCancellation supplies the token that the connector call receives.
                // The three false flags are passed unchanged to every upload in this class.
                var result = await _actionWithProgressProvider.ProgressWithCancellation(
                   token => _dibRestConnector.SendComponentUpdateAsync(component, args.Structure.Drive.SerialNumber, token),
                    string.Format(_localizationProvider.GetTranslation(Translation.MessageBoxTitleInfo), ProductName),
                    string.Format(_localizationProvider.GetTranslation(Translation.SendData), ProductName), false, false, false);
                // A null result from a send adds nothing to the pool. For example, with three
                // components where the second returns null, only the first and third contribute
                // results.
                if (result != null) results.AddRange(result);
            }

            // An empty or null message from the connector means every pooled result passed.
            // Anything else is shown as is and turns the call into a failure.
            string errorMessage = _dibRestConnector.BuildErrorMessage(results);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                string 
                    title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleError);
                _messageWindowProvider.ShowDialog(errorMessage, title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends the single service event under the same progress and cancellation wrapper as the
        /// components. It returns false after showing the connector's error text when that text is
        /// non-empty.
        /// </summary>
        private async Task<bool> SendDcServiceEvent(DriveComposerServiceEvent dcServiceEvent)
        {
            var result = await _actionWithProgressProvider.ProgressWithCancellation(
                token => _dibRestConnector.SendServiceEventAsync(dcServiceEvent, token),
                string.Format(_localizationProvider.GetTranslation(Translation.MessageBoxTitleInfo), ProductName),
                string.Format(_localizationProvider.GetTranslation(Translation.SendData), ProductName), false, false, false);
            // The result goes to BuildErrorMessage exactly as returned, with no null check like
            // the one in SendComponents.
            string errorMessage = _dibRestConnector.BuildErrorMessage(result);
            if (!string.IsNullOrEmpty(errorMessage))
            {
                string 
                    title = _localizationProvider.GetTranslation(Translation.MessageBoxTitleError);
                _messageWindowProvider.ShowDialog(errorMessage, title, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }
    }
}

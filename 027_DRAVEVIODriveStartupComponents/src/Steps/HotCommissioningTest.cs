/*
 * Writes configured test values to a drive's parameters while this wizard step is shown, then
 * writes back the values it read beforehand. Connect resolves services and subscribes to device
 * connection events. Display applies the test values and hooks drive disconnection, and Hide
 * restores the values and unhooks it. The _testValuesApplied flag is the shared state that every
 * transition checks to pick between applying and restoring. Before each download, ApplyTestValues
 * stores what the drive holds in each parameter setting's OriginalValue, and RestoreOriginalValues
 * downloads those stored values in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;
using DRAVEVIO.DS.DriveStartup.Core.Api.Parameters;
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Configuration;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Configuration;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.StepDesigner.Core;
using DRAVEVIO.StepDesigner.Core.Api;
using DRAVEVIO.DriveStartup.Components.Steps.Configurators;
using DRAVEVIO.WizardEngine.Api.Configuration;
using DRAVEVIO.WizardEngine.Api.Events;
using DRAVEVIO.WizardEngine.Api.Steps;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Components.Steps
{
    [ComponentConfigurator(typeof(HotCommissioningTestConfigurator))]
    public class HotCommissioningTest : GenericWizardStep
    {
        #region Protected Fields
        /// <summary>
        /// Kept in a field so Disconnect can unsubscribe the handler that Connect subscribed; the
        /// null check covers a step that was never connected.
        /// </summary>
        protected DeviceConnectedEvent m_deviceConnectedEvent;
        #endregion

        #region Private Fields
        private ICommandRepository _commandRepository;
        private IConfigurationItemFactory _itemFactory;
        private IDriveConnectivityService _driveConnectivity;
        private IEventAggregator _eventAggregator;
        private IShell _shell;
        /// <summary>
        /// True while the drive is taken to hold the test values: set when a download of test
        /// values logs no errors, and cleared when a restore logs none.
        /// </summary>
        private bool _testValuesApplied = false;
        #endregion

        #region Properties
        /// <summary>
        /// Casts the base config, which CreateConfig supplies as a HotCommissioningTestConfig.
        /// </summary>
        public virtual HotCommissioningTestConfig Config => (HotCommissioningTestConfig)base.Config;
        protected virtual IConfigurationDownloaderService ConfigurationDownloader { get; set; }
        protected virtual IParametersDescriptionProviderFactory ParametersDescriptionProvider { get; set; }
        #endregion

        #region Connection
        public override void Connect(IWizardContext context)
        {
            base.Connect(context);
            _shell = context.Resolve<IShell>();
            _itemFactory = context.Resolve<IConfigurationItemFactory>();
            _driveConnectivity = context.Resolve<IDriveConnectivityService>();
            _eventAggregator = context.Resolve<IEventAggregator>();
            m_deviceConnectedEvent = _eventAggregator.GetEvent<DeviceConnectedEvent>();
            m_deviceConnectedEvent.Subscribe(DeviceConnected);

            _commandRepository = context.Resolve<ICommandRepository>();

            // The downloader is optional; when it is absent, ApplyTestValues and
            // RestoreOriginalValues return at once and nothing is written to the drive.
            if (context.TryResolve<IConfigurationDownloaderService>(out var configurationDownloader))
            {
                ConfigurationDownloader = configurationDownloader;
            }

            ParametersDescriptionProvider = context.Resolve<IParametersDescriptionProviderFactory>();
        }

        public override void Disconnect()
        {
            base.Disconnect();

            if (m_deviceConnectedEvent != null)
            {
                m_deviceConnectedEvent.Unsubscribe(DeviceConnected);
            }
        }
        #endregion

        #region Display / Hide / Create Config
        public override void Display()
        {
            // Clears messages left by earlier work, so errors from outside this step cannot count
            // as failures of the apply.
            MessageLogger.Clear();

            base.Display();

            if (IsDesignMode)
            {
                return;
            }

            // Applies only if nothing is applied yet; if no drive is connected now,
            // DeviceConnected applies the values once a connection arrives while the step is
            // displayed.
            if (!_testValuesApplied && _driveConnectivity.IsConnectedToDevice)
            {
                UIService.RunWithProgress(ApplyTestValues, null);
            }

            // Hooked only while displayed; Hide removes it, and removing a handler that was never
            // added is harmless for C# events.
            _driveConnectivity.Disconnecting += OnDriveDisconnecting;
        }

        public override void Hide()
        {
            // Restores before the base hide, while the connection and the stored originals are
            // still available.
            if (_testValuesApplied && _driveConnectivity.IsConnectedToDevice)
            {
                UIService.RunWithProgress(RestoreOriginalValues, null);
            }

            _driveConnectivity.Disconnecting -= OnDriveDisconnecting;

            base.Hide();
        }

        protected override IComponentConfig CreateConfig() => new HotCommissioningTestConfig();
        #endregion

        /// <summary>
        /// Shows an error naming the first parameter setting whose address has no entry in
        /// Configuration and returns false; returns true when all addresses are present or the list
        /// is empty.
        /// </summary>
        private bool ValidateParameterSettings()
        {
            foreach (var ps in Config.ParameterSettings)
            {
                if (Configuration[ps.Address] != null)
                    continue;

                UIService.ShowError(Translator.Translate(ResourceKeys.ConfigurationMissingParameterMessage) + ps.Address);
                return false;
            }
            return true;
        }

        #region Process data
        /// <summary>
        /// Each item created here is stamped with this step as its Owner.
        /// </summary>
        private ConfigurationItem CreateOwnedItem(string address, string value)
        {
            var item = (ConfigurationItem)_itemFactory.CreateItem(address, value);
            item.Owner = this;
            return item;
        }

        /// <summary>
        /// Lazily yields one item per setting, taking name and value from the Configuration entry,
        /// so each address needs an entry there.
        /// </summary>
        private IEnumerable<ConfigurationItem> GetConfiguredItems()
        {
            foreach (var ps in Config.ParameterSettings)
            {
                var configured = Configuration[ps.Address];
                yield return CreateOwnedItem(configured.Name, configured.Value);
            }
        }

        /// <summary>
        /// Settings whose original could not be read are skipped and keep the test value. Reverse
        /// undoes the writes in opposite order: if A, B and C were applied in that order, they are
        /// restored as C, B, A.
        /// </summary>
        private IEnumerable<ConfigurationItem> GetOriginalValueItems()
        {
            return Config.ParameterSettings
                .Where(ps => ps.OriginalValue != null) //in tag files there are parameters that don't have original values
                .Select(ps => CreateOwnedItem(ps.Address, ps.OriginalValue.Value.ToString()))
                .Reverse();
        }

        /// <summary>
        /// Includes every setting, even those with an empty address or an unreadable original.
        /// </summary>
        private IEnumerable<ConfigurationItem> GetTestValueItems()
        {
            return Config.ParameterSettings
                .Select(ps => CreateOwnedItem(ps.Address, ps.Value));
        }

        private void ApplyTestValues()
        {
            if (IsDesignMode || ConfigurationDownloader == null)
            {
                return;
            }

            MessageLogger.Clear();
            UIService.ShowStatus(Translator.Translate(ResourceKeys.HctApplyingTestValuesMessage) + TranslatedDisplayName + "...");

            // Originals must be read before the download, or nothing would be left to restore; any
            // read error stops the download and leaves the flag false.
            ReadOriginalValues();

            if (!MessageLogger.ContainsErrors)
            {
                // The FileType entry of Configuration picks the parameter description provider for
                // this drive type.
                var driveType = Configuration[ConfigurationConstants.FileType].Value;
                var descriptionProvider = ParametersDescriptionProvider.Get(driveType);

                ConfigurationDownloader.Download(ConfigurationHelper.GetMapping(Configuration), GetTestValueItems(), DownloadOptions.OnlySpecifiedParameters, descriptionProvider);

                // Messages are shown before the flag is derived from them and before the logger is
                // cleared.
                _commandRepository.GetCommand(DriveStartupCommands.DisplayMessages).Execute(MessageLogger.Messages.ToArray());
                _testValuesApplied = !MessageLogger.ContainsErrors;
            }

            if (MessageLogger.ContainsErrors)
            {
                UIService.ShowError(Translator.Translate(ResourceKeys.HctApplyTestValuesFailedMessage));
            }

            MessageLogger.Clear();
        }

        private void RestoreOriginalValues()
        {
            if (IsDesignMode || ConfigurationDownloader == null)
            {
                return;
            }

            m_loggerManager.LogImportantInfo("Restoring original parameter values of step " + Identyfier);
            MessageLogger.Clear();
            UIService.ShowStatus(Translator.Translate(ResourceKeys.HctRestoringOriginalValuesMessage));

            var driveType = Configuration[ConfigurationConstants.FileType].Value;
            var descriptionProvider = ParametersDescriptionProvider.Get(driveType);

            ConfigurationDownloader.Download(ConfigurationHelper.GetMapping(Configuration), GetOriginalValueItems(), DownloadOptions.OnlySpecifiedParameters, descriptionProvider);

            _commandRepository.GetCommand(DriveStartupCommands.DisplayMessages).Execute(MessageLogger.Messages.ToArray());
            // If the restore logs errors, the flag stays true, so a later Hide, disconnect or
            // connection event tries the restore again.
            _testValuesApplied = MessageLogger.ContainsErrors;

            if (MessageLogger.ContainsErrors)
            {
                UIService.ShowError(Translator.Translate(ResourceKeys.HctRestoreOriginalValuesFailedMessage));
            }

            MessageLogger.Clear();
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Asks the user to confirm that the test results will be lost, and cancels the closing if
        /// the user declines.
        /// </summary>
        private void OnWizardClosing(ApplicationClosingEventArgument arg)
        {
            var confirmed = UIService.Confirm(Translator.Translate(ResourceKeys.HahHotCommisioningYouWillLostMessage), Translator.Translate(ResourceKeys.HahLostHCTResults));

            if (!confirmed)
            {
                arg.CancelClosing();
            }
        }

        /// <summary>
        /// Runs while the drive is still disconnecting, so the originals can still be written.
        /// </summary>
        private void OnDriveDisconnecting(object sender, EventArgs e)
        {
            if (_testValuesApplied)
            {
                RestoreOriginalValues();
            }
        }

        /// <summary>
        /// The two branches cannot both run. Applied and hidden leads to a restore, and since the
        /// step is hidden the second check then fails. Not applied and displayed leads to an apply.
        /// </summary>
        private void DeviceConnected(ConnectionStatus c)
        {
            if (IsDesignMode)
            {
                return;
            }

            if (_testValuesApplied && !IsDisplayed)
            {
                RestoreOriginalValues();
            }

            if (!_testValuesApplied && IsDisplayed)
            {
                ApplyTestValues();
            }
        }
        #endregion

        #region Private object methods
        /// <summary>
        /// Each setting's address is mapped through the Configuration mapping and parsed into a
        /// parameter address; an OPC board identifier is attached when the mapped text parses as
        /// one, and the read then proceeds. A blank address gives a null original without any
        /// error.
        /// </summary>
        private void ReadOriginalValues()
        {
            foreach (var ps in Config.ParameterSettings)
            {
                try
                {
                    FormattedValue value = null;
                    if (!string.IsNullOrWhiteSpace(ps.Address))
                    {
                        var mappingResult = ConfigurationHelper.GetMapping(Configuration).Change(ps.Address);
                        var parameterAddress = DriveAddress.Parse(mappingResult) as ParameterAddress;
                        OpcBoardIdentyfier boardIdentifier = null;
                        // Any failure to attach the board identifier is ignored, and the read goes
                        // ahead without it.
                        try
                        {
                            boardIdentifier = OpcBoardIdentyfier.Parse(mappingResult);
                            parameterAddress.BoardIdentyfierOPC = parameterAddress.ToOpcFormat(boardIdentifier.ChannelNumber, boardIdentifier.NodeNumber);
                        }
                        catch (Exception)
                        {
                            //i don't know what happened with mapping
                        }

                        value = _driveConnectivity.Read(parameterAddress);
                    }

                    ps.OriginalValue = value;
                }
                catch (Exception e)
                {
                    // A null original makes GetOriginalValueItems skip this setting, and the
                    // logged error makes ApplyTestValues skip its download.
                    ps.OriginalValue = null;
                    MessageLogger.AddError(string.Format(Translator.Translate(ResourceKeys.ErrorParamHaveOriginalValue), ps.Address, e.Message));
                }
            }
        }
        #endregion
    }

}

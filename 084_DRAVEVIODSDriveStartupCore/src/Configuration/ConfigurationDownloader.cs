/*
 * Turns wizard configuration items into parameter values, writes them to a connected drive, and
 * passes each write result to a result handler. Download first stores the options, which the
 * filtering step reads later. It keeps items that are parameters, visible, carry a value and, when
 * the options ask for it, are writable. It then keeps only items the mapping can rename, orders
 * them by wizard step and applies the settings filter to the mapped address. With nothing left, or
 * with no device connection, it stops early. Otherwise it downloads, showing progress for large
 * batches, and gives each result to the handler with a description and a converted address.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using FN = DRAVEVIO.WizardEngine.Api.Configuration.ConfigurationItem;
using FR = DRAVEVIO.DriveStartup.Core.Api.Parameters.ParameterDownloadResult;
using FV = DRAVEVIO.DriveStartup.Core.Api.Parameters.ParameterValue;
using CMR = DRAVEVIO.DriveStartup.WizardEngine.Steps.ControlMode;
using DE = DRAVEVIO.DriveStartup.WizardEngine.Api.IWizardComponent;
using DM = DRAVEVIO.WizardEngine.Api.Configuration.DownloadError;
using DO = DRAVEVIO.WizardEngine.Api.Configuration.DownloadOptions;
using IDC = DRAVEVIO.DriveStartup.Services.Api.Device.IDeviceConnectivityService;
using PM = DRAVEVIO.WizardEngine.Api.Configuration.ParameterAddressMapping;
using SC = DRAVEVIO.DriveStartup.WizardEngine.Steps.IComponentScope<DRAVEVIO.DriveStartup.WizardEngine.Steps.IWizardStep>;

namespace DRAVEVIO.DS.DriveStartup.Core.Configuration
{
    using DRAVEVIO.DriveStartup.Core.Api.Parameters;
    using DRAVEVIO.DriveStartup.Extensions;
    using DRAVEVIO.DriveStartup.Services.Api;
    using DRAVEVIO.DriveStartup.WizardEngine;
    using DRAVEVIO.DriveStartup.WizardEngine.Api;
    using DRAVEVIO.DriveStartup.WizardEngine.Steps;
    using DRAVEVIO.DS.DriveStartup.Core.Api.Configuration;
    using DRAVEVIO.WizardEngine.Api.Configuration;

    using ConfigurationItem = WizardEngine.Api.Configuration.ConfigurationItem;

    public class ConfigurationDownloader : IConfigurationDownloader
    {
        private readonly IAddressConverter _addressConverter;
        private readonly ConfigurationDownloaderSettings _configurationDownloaderSettings;
        private readonly IDC _deviceConnector;
        private readonly IWizardMessageLogger _messageLogger;
        private readonly IParametersDownloader _parametersDownloader;
        private readonly IConfigurationDownloadResultHandler _resultHandler;
        private readonly SC _steps;
        /// <summary>
        /// Set at the start of each Download call and read by IsIncludeInDownload, so item
        /// filtering follows the options of the current call.
        /// </summary>
        private DO _downloadOptions;
        private int _showProgressLimit;
        private DM _suppressedErrorTypes;
        private IUIService _uiService;

        public ConfigurationDownloader(IParametersDownloader parametersDownloader, IDC deviceConnector,
            SC steps, IWizardMessageLogger messageLogger,
            ConfigurationDownloaderSettings configurationDownloaderSettings,
            IAddressConverter addressConverter)
        {
            _parametersDownloader = parametersDownloader;
            _deviceConnector = deviceConnector;
            _steps = steps;
            _messageLogger = messageLogger;
            _configurationDownloaderSettings = configurationDownloaderSettings;
            _addressConverter = addressConverter;
            // A batch shows progress only above this count, so with the default 11 values do and
            // 10 don't.
            ShowProgressLimit = 10;
            SuppressedErrorTypes = DM.Warning | DM.Info;
            _resultHandler = new ConfigurationDownloadResultHandler(this, _messageLogger);
        }

        public int ShowProgressLimit
        {
            get => _showProgressLimit;
            set => _showProgressLimit = value;
        }

        public DM SuppressedErrorTypes
        {
            get => _suppressedErrorTypes;
            set => _suppressedErrorTypes = value;
        }

        /// <summary>
        /// Optional; while it is null, every download runs without a progress display.
        /// </summary>
        public IUIService UIService
        {
            get => _uiService;
            set => _uiService = value;
        }

        public void Download(PM mapping, IEnumerable<FN> configurationItems, DO downloadOptions, IParametersDescriptionProvider paramDescriptionProvider)
        {
            _downloadOptions = downloadOptions;
            // Verification is set on the shared downloader for each call and stays set until the
            // next Download call changes it.
            _parametersDownloader.VerificationEnabled = downloadOptions.VerifyValuesEanabled();

            var parameters = CreateParameterValues(mapping, configurationItems);
            // no parameter value found
            if (parameters.Count == 0)
            {
                return;
            }

            // A missing connection logs a warning and ends the call without downloading anything.
            var connected = ConnectToDevice();
            if (connected == false)
            {
                return;
            }

            var results = DownloadParameters(parameters);
            ProcessResults(results, paramDescriptionProvider);
        }

        private static string GetAddress(FR result)
        {
            return result.Parameter.Address;
        }

        //Download only visible physical parameters
        private bool IsIncludeInDownload(FN a)
        {
            var isParameter = a.IsParameter();
            if (!isParameter)
            {
                return false;
            }

            // Checked only when the options ask for writable items; IsWritable treats ownerless or
            // unbound items as writable.
            if (_downloadOptions.OnlyWritableEnabled() && !IsWritable(a))
            {
                return false;
            }

            // The owner is cast to the component interface. An item with no owner counts as
            // visible, as the writable check above already lets such items through.
            var isVisible = a.Owner == null || ((DE)a.Owner).Visible;
            if (!isVisible)
            {
                return false;
            }

            // Only items that carry a value are downloaded.
            return a.Value != "";
        }

        private bool ConnectToDevice()
        {
            var connected = _deviceConnector.IsConnectedToDevice;
            if (!connected)
            {
                _messageLogger.AddWarning(Strings.ConfigurationDownloader_NotConnected);
            }

            return connected;
        }

        private IEnumerable<FR> DownloadParameters(ICollection<FV> parameters)
        {
            var results = Enumerable.Empty<FR>();
            // Progress needs both a UI service and a count above the limit; with the default limit
            // of 10, a batch of 11 values shows progress.
            if (UIService != null && parameters.Count > ShowProgressLimit)
            {
                // The download runs inside the lambda and assigns results through the closure, so
                // the returned value relies on RunWithProgress running the action before it
                // returns. The downloader itself is the progress source and must implement
                // INotifyProgress, or the cast throws.
                UIService.RunWithProgress(
                    () => results = _parametersDownloader.Download(parameters),
                    (INotifyProgress)_parametersDownloader);
            }
            else
            {
                results = _parametersDownloader.Download(parameters);
            }

            return results;
        }

        private ICollection<FV> CreateParameterValues(PM mapping,
            IEnumerable<FN> configurationItems)
        {
            // Filtering reads _downloadOptions, so Download must set it first; items whose name
            // the mapping cannot change are dropped before sorting.
            var items = configurationItems.Where(IsIncludeInDownload)
                .Where(x => mapping.CanChange(x.Name));
            // Each value gets the mapped address and keeps the item as its tag, which
            // ProcessResult reads back. The settings filter then tests that mapped address.
            // ToArray runs the query once, so the count check and the download see the same set.
            var values = SortByStepOrder(items).Select(item => new ParameterValue(mapping.Change(item.Name), item.Value, item, item.ValueType))
                .Where(value => _configurationDownloaderSettings.CurrentFilter.Invoke(value.Address)).ToArray();
            return values;
        }

        private bool IsWritable(FN a)
        {
            var owner = a.Owner;
            if (owner == null)
            {
                return true;
            }

            // The owner must be a wizard step; only components bound to this item's name decide
            // whether it is writable.
            IEnumerable<DE> components = ((IWizardStep)owner).ConfigurableComponents
                .Where(component => component.DataBinding == a.Name);

            if (!components.Any())
            {
                return true;
            }

            // When several components are bound, one in write mode is enough.
            return components.Any(component => component.Mode == CMR.Write);
        }

        private void ProcessResult(FR result, IParametersDescriptionProvider descrProvider)
        {
            // The tag is the configuration item set in CreateParameterValues; when it is not one,
            // the address becomes the description key instead.
            var configurationItem = result.Parameter.Tag as ConfigurationItem;
            var parameterAddress = GetAddress(result);
            var message = configurationItem != null ? configurationItem.Name : parameterAddress;

            var name = descrProvider.GetDescription(message);

            var address = _addressConverter.Convert(parameterAddress);

            // A found description such as Speed becomes the key Speed_short_description; when no
            // description is found, the key is an empty string.
            var description = !string.IsNullOrEmpty(name)
                ? string.Concat("", name, "_short_description")
                : string.Empty;

            _resultHandler.HandleResult(result, configurationItem, description, address);
        }

        private void ProcessResults(IEnumerable<FR> results, IParametersDescriptionProvider descrProvider)
        {
            foreach (var result in results)
            {
                ProcessResult(result, descrProvider);
            }
        }

        private IEnumerable<ConfigurationItem> SortByStepOrder(IEnumerable<ConfigurationItem> configItems)
        {
            // With no steps, items keep their input order.
            if (!_steps.Any())
            {
                return configItems;
            }

            // Each step maps to its position in the scope; duplicate steps would make ToDictionary
            // throw.
            Dictionary<IWizardStep, int> stepsOrder = _steps.Select((step, index) => new { step, index }).ToDictionary(a => a.step, a => a.index);
            // Ownerless items sort first with -1, and OrderBy is stable, so items of the same step
            // keep their order. For example, with steps A,B, items owned by B, none and A sort as
            // none, A, B. An owner that is not among the steps throws KeyNotFoundException.
            return configItems.OrderBy(item => item.Owner == null ? -1 : stepsOrder[(IWizardStep)item.Owner]);
        }
    }
}

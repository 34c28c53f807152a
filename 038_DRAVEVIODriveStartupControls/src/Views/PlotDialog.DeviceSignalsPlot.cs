/*
 * Keeps a plot's title and signal names in step with the current language and the connected
 * device. When texts are re-translated, each plotted item asks the connectivity service whether
 * its parameter exists and for its description. Only a present, non-blank description replaces the
 * item's display name, and then the item refreshes its own translated texts. If one item fails,
 * the failure is skipped or logged and the loop goes on with the next item.
 */
namespace DRAVEVIO.DriveStartup.Controls.Views
{
    #region Using Directives

    using System;

    using DRAVEVIO.DriveStartup.Controls.Api.Common;
    using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
    using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
    using DRAVEVIO.DriveStartup.Controls.Ploting;
    using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
    using DRAVEVIO.DriveStartup.Forms;
    using DRAVEVIO.DriveStartup.Services.Api.Device;
    using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
    using DRAVEVIO.DriveStartup.Utils;

    #endregion

    /// <summary>
    /// Represents the view of the plot dialog.
    /// </summary>
    public partial class PlotDialog : ScalableForm, IPlotDialogView, IMaskControl, IComponentTextInitialization
    {
        /// <summary>
        /// Signals plot that takes the display names of its parameters from the connected device.
        /// </summary>
        private class DeviceSignalsPlot : SignalsPlot
        {
            public DeviceSignalsPlot(IAddSignalManager addSignalManager, System.IO.Abstractions.IFileSystem fileSystem, ISignalsPlotSubscriptionManager plotSubscriptionManager, DRAVEVIO.DriveStartup.WizardEngine.IUIService uiService, IDeviceConnectivityService deviceConnectivityService, IMemoryInterruptManager memoryInterruptManager, Api.Plotting.Serialization.IPlotSerializationManager plotSerializationManager, IMemoryUtils memoryUtils, IDSLoggerManager loggerManager)
                : base(addSignalManager, fileSystem, plotSubscriptionManager, uiService, deviceConnectivityService, memoryInterruptManager, plotSerializationManager, memoryUtils, loggerManager)
            {
            }

            /// <inheritdoc />
            public override void InitializeComponentText()
            {
                // The base setup runs first, so the title set next is the last one this method
                // writes.
                base.InitializeComponentText();
                SetTitle(Translator.Translate(PlotStrings.PlotTitle));
            }

            /// <inheritdoc />
            public override void RefreshTranslatedTexts()
            {
                // This loop runs only once, and each break works as an early exit. While the plot
                // is disposed or no device is connected, no item is touched, and not even the
                // items' own texts are refreshed.
                for (bool shouldContinue = true; shouldContinue; shouldContinue = false)
                {
                    if (IsDisposed)
                    {
                        break;
                    }

                    if (!m_deviceConnectivityService.IsConnectedToDevice)
                    {
                        break;
                    }

                    foreach (DataItem dataItem in ReadOnlyDataItems)
                    {
                        try
                        {
                            // Item1 says whether the device has the parameter, and Item2 holds its
                            // description.
                            Tuple<bool, string> parameterPresenceAndDescription = m_deviceConnectivityService.ParameterPresenceAndDescription(dataItem.ParameterAddress);
                            // This loop also runs only once. Any break here skips only the
                            // renaming, and the item's text refresh below still runs.
                            for (bool parameterValidAndInCurrentLanguage = true; parameterValidAndInCurrentLanguage; parameterValidAndInCurrentLanguage = false)
                            {
                                if (parameterPresenceAndDescription == null)
                                {
                                    break;
                                }

                                if (!parameterPresenceAndDescription.Item1)
                                {
                                    break;
                                }

                                if (string.IsNullOrWhiteSpace(parameterPresenceAndDescription.Item2))
                                {
                                    break;
                                }

                                // The unified address fills the first placeholder of the prefix
                                // format, and the device description fills the second.
                                dataItem.DisplayName = string.Format(PlotStrings.ParameterPrefix, dataItem.ParameterAddress.UnifiedForm, parameterPresenceAndDescription.Item2);
                                // This runs right after the new name is set, before the item
                                // refreshes its translated texts.
                                dataItem.ResetTranslatedDisplayName();
                            }

                            dataItem.RefreshTranslatedTexts();
                        }
                        catch (Exception exception)
                        {
                            // A missing channel is skipped without a log entry. Any other
                            // exception is logged with the relative address, and the loop still
                            // moves on to the next item.
                            if (exception is ChannelNotFoundException)
                            {
                                continue;
                            }

                            LoggerManager.LogInformation($"{exception.Message} Parameter Address: {dataItem.ParameterAddress.RelativeAddress}");
                        }
                    }
                }
            }
        }
    }
}

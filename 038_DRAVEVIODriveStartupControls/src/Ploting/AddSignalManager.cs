/*
 * Lets the user pick parameters in a modal selector dialog and adds each one to a plot as a live
 * data item. After that it raises the plot's sampling interval if the combined item count of the
 * plots needs a larger one. Plots count toward that calculation only after RegisterPlot, and this
 * list of registered plots is the only state kept between calls. Parameters already on the plot,
 * and outputs whose current value the board's decoder does not recognise, are collected during the
 * loop and then reported to the user and to the log. Sampling intervals are only ever raised, and
 * each raise is announced in a message box.
 */
using DRAVEVIO.DriveStartup.Commands;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine;
using Core.Lib.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Parameters;

namespace DRAVEVIO.DriveStartup.Controls.Ploting
{
    public class AddSignalManager : IAddSignalManager
    {
        public AddSignalManager(IUIService uiService, IDeviceConnectivityService deviceConnectivityService, IValueToPlotDecoderFactory valueToPlotDecoderFactory, IDSLoggerManager loggerManager)
        {
            // Only uiService is checked for null; the other dependencies are stored as given.
            new { uiService }.CheckNotNull();

            _deviceConnectivityService = deviceConnectivityService;
            _valueToPlotDecoderFactory = valueToPlotDecoderFactory;
            _loggerManager = loggerManager;
            _signalsPlots = new List<ISignalsPlot>();
            _uiService = uiService;
        }

        public virtual void AddSignalToPlot(ISignalsPlot plot, IParametersSelector parametersSelector)
        {
            // The selector must also be a Form to be shown; otherwise the call does nothing and
            // raises no error.
            var selectorForm = parametersSelector as Form;
            if (selectorForm != null)
            {
                if (selectorForm.ShowDialog() == DialogResult.OK)
                {
                    // The bool result is not used, so the interval is recomputed after every OK,
                    // even when nothing new was added.
                    AddSelectedParameters(plot, parametersSelector);
                    var currentSamplingInterval = plot.SamplingInterval;
                    var calculatedSamplingInterval = CalculateSamplingInterval(plot);
                    // The interval only grows: with current 10 and calculated 20 the plot moves to
                    // 20 and a message is shown; with calculated 5 it stays at 10.
                    if (calculatedSamplingInterval > currentSamplingInterval)
                    {
                        plot.SamplingInterval = calculatedSamplingInterval;
                        ShowSamplingIntervalChangedMessage(_uiService, plot.SamplingInterval);
                    }
                }
            }
        }

        public virtual int CalculateSamplingInterval(ISignalsPlot plot)
        {
            // Sums the items of running registered plots plus the given plot, which counts only if
            // it is registered. Distinct keeps a plot registered twice from being counted twice.
            // For example, running plots with 3 and 4 items plus a stopped registered target with
            // 2 items give GetMinimalSamplingInterval(9).
            return PlotExtensions.GetMinimalSamplingInterval(_signalsPlots.Where(p => p.IsRunning || p == plot).Distinct()
                         .Sum(p => p.ReadOnlyDataItems.Count));
        }

        public virtual int CalculateSamplingInterval()
        {
            return PlotExtensions.GetMinimalSamplingInterval(_signalsPlots.Where(plot => plot.IsRunning).Sum(plot => plot.ReadOnlyDataItems.Count));
        }

        public virtual void ChangeSamplingIntervalForRunningPlotsToAtLeast(int samplingInterval)
        {
            // Plots already at or above samplingInterval are left unchanged.
            ChangeSamplingIntervalForRunningPlots(_signalsPlots.Where(p=>p.IsRunning), samplingInterval);
        }


        public virtual void RegisterPlot(ISignalsPlot signalsPlot)
        {
            // No duplicate check is made; Remove in UnRegisterPlot drops only the first matching
            // entry.
            _signalsPlots.Add(signalsPlot);
        }

        public virtual void UnRegisterPlot(ISignalsPlot signalsPlot)
        {
            _signalsPlots.Remove(signalsPlot);
        }

        protected virtual bool AddSelectedParameters(ISignalsPlot plot, IParametersSelector parametersSelector)
        {
            var alreadyAddedParameters = new List<IParameter>();
            var notSupportedOutputs = new List<IParameter>();

            // The finally block restores the default cursor even if a read or an add throws.
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                var parameters = parametersSelector.SelectedParameters;
                for (int i = 0; i < parameters.Length; i++)
                {
                    var par = parameters[i];

                    // Matching is by the address's UnifiedForm; a parameter with a null address
                    // never counts as already contained.
                    if (ParameterAlreadyContained(plot, par))
                    {
                        alreadyAddedParameters.Add(par);
                        continue;
                    }

                    // The decoder check runs only when both Address and Channel are set; otherwise
                    // the parameter goes straight to being added.
                    if (par.Address != null && par.Channel != null)
                    {
                        var decoder = _valueToPlotDecoderFactory.GetDecoder(par.Channel.BoardPlatform);
                        if (decoder == null)
                        {
                            // A missing decoder or an empty read skips the parameter without
                            // adding it to either report list.
                            continue;
                        }
                        // The current value is read once so the decoder can decide whether this
                        // output can be plotted.
                        var formattedValue = _deviceConnectivityService.Read(new[] { par.Address.ToOpcParameterFormat(par.Channel) })?.Values.FirstOrDefault();
                        if (formattedValue == null)
                        {
                            continue;
                        }
                        if (!decoder.IsRegistered(formattedValue))
                        {
                            notSupportedOutputs.Add(par);
                            continue;
                        }
                    }

                    var paramString = par.ToString("diagnostic");
                    var driveString = par.Address.ToOpcFormat(par.Channel);
                    var opcParam = driveString.GetFullAddress();

                    // The buffer size comes from the plot, and the binding uses the full OPC
                    // address built from the address and channel.
                    var liveDataItem = new LiveDataItem(paramString, par.Address) { BufferSize = plot.GetBufferSize() };
                    liveDataItem.DataBinding = opcParam;

                    plot.AddDataItem(liveDataItem);
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }

            // Messages are shown after the loop and after the cursor reset, so the user gets at
            // most one box per category.
            PresentMessageAboutNotProcessedParameters(alreadyAddedParameters);
            PresentMessageAboutNotProcessedOutputs(notSupportedOutputs);

            // Silently skipped parameters count as processed here: 5 selected with 2 duplicates
            // returns true, and 3 selected that are all duplicates returns false.
            return parametersSelector.SelectedParameters.Count() > alreadyAddedParameters.Count;
        }

        private static bool ParameterAlreadyContained(IPlotView p, IParameter par)
        {
            return par.Address != null && p.ReadOnlyDataItems.OfType<LiveDataItem>().Any(
                item => item.ParameterAddress.UnifiedForm == par.Address.UnifiedForm);
        }

        private static void ShowRestardDataLoggingWarning(IUIService uiService, int samplingInterval)
        {
            uiService.ShowMessage(string.Format(Translator.Translate(StringIds.MessagePlotRestartDataLogging), samplingInterval),
                Translator.Translate(StringIds.PlotDialogTitle), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private static void ShowSamplingIntervalChangedMessage(IUIService uiService, int samplingInterval)
        {
            uiService.ShowMessage(string.Format(Translator.Translate(StringIds.MessagePlotSamplingIntervalChanged), samplingInterval),
                Translator.Translate(StringIds.PlotDialogTitle), MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void ChangeSamplingIntervalForRunningPlots(IEnumerable<ISignalsPlot> plots, int samplingInterval)
        {
            var change = false;
            // The change flag is captured by the lambda, so only one warning is shown however many
            // plots were raised, and it states the requested interval.
            plots.ForEach(plot =>
                              {
                                  if (plot.SamplingInterval < samplingInterval)
                                  {
                                      plot.SamplingInterval = samplingInterval;
                                      change = true;
                                  }
                              });
            if (change)
            {
                ShowRestardDataLoggingWarning(_uiService, samplingInterval);
            }
        }

        private void PresentMessageAboutNotProcessedParameters(ICollection<IParameter> alreadyAddedParameters)
        {
            if (alreadyAddedParameters.Count > 0)
            {
                // Each parameter's diagnostic name is tab-prefixed, and the names are combined
                // with Environment.NewLine to fill the message format.
                var paramString = alreadyAddedParameters.Select(par => "\t" + par.ToString("diagnostic")).Concat(Environment.NewLine);

                var format = Translator.Translate(StringIds.MessagePlotParameterFailedToRead);

                _uiService.ShowMessage(string.Format(format, paramString), Translator.Translate(StringIds.PlotDialogTitle),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                // The same formatted text is logged as information as well as shown.
                _loggerManager.LogInformation(string.Format(format, paramString));
            }
        }

        private void PresentMessageAboutNotProcessedOutputs(ICollection<IParameter> notSupportedOutputs)
        {
            if (notSupportedOutputs.Count > 0)
            {
                var paramString = notSupportedOutputs.Select(par => "\t" + par.ToString("diagnostic")).Concat(Environment.NewLine);

                // A different message id is used for outputs that the decoder rejected than for
                // duplicates.
                var format = Translator.Translate(StringIds.CumulativeOutputsNotAvailableForPlotting);

                _uiService.ShowMessage(string.Format(format, paramString), Translator.Translate(StringIds.PlotDialogTitle),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                _loggerManager.LogInformation(string.Format(format, paramString));
            }
        }
        private readonly IDeviceConnectivityService _deviceConnectivityService;
        private readonly IDSLoggerManager _loggerManager;
        /// <summary>
        /// Holds every plot passed to RegisterPlot; the sampling interval calculations read only
        /// from this list.
        /// </summary>
        private readonly IList<ISignalsPlot> _signalsPlots;
        private readonly IUIService _uiService;
        private readonly IValueToPlotDecoderFactory _valueToPlotDecoderFactory;
    }
}

/*
 * Converts data-logger state between four forms: the on-screen view model, a saved configuration
 * object, the drive's own logger configuration and samples, and a plot with string metadata. Each
 * public Copy/Create method is one direction of that conversion, and the private helpers handle
 * the parts two directions share: trigger copying, time-level matching and building live data
 * items. Signals become LiveDataItem objects through AddDataItem, which asks the connectivity
 * service for the parameter through GetParameter and falls back to address text when the drive is
 * offline. The plot metadata and its reader build trigger keys with the same prefix format, so the
 * two must change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting.Serialization;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.DataLoggers.Signals;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive.Dataloggers;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Services.Api.Device;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Controls.Api.DataLogger;
using DRAVEVIO.DriveStartup.Controls.Api.Plotting;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using DRAVEVIO.Model;
using DRAVEVIO.Model.DataLogger;
using DataloggerProperties = Core.Lib.BaseClass.DataloggerProperties;
using DataloggerSampleSet = Core.Lib.BaseClass.DataloggerSampleSet;

namespace DRAVEVIO.DriveStartup.Controls.Datalogger.ViewModel
{
  /// <summary>
  /// Stateless apart from its two injected services, so one instance can serve any number of view
  /// models.
  /// </summary>
  public class DataLoggerViewModelConverter : IDataLoggerViewModelConverter
  {
    /// <summary>
    /// Stamped into every plot's metadata by CreateMetadata.
    /// </summary>
    public static readonly Version FormatVersion = new Version(2, 0);
    private readonly IDriveConnectivityService driveConnectivityService;
    private readonly IDSLoggerManager loggerManager;

    public DataLoggerViewModelConverter(IDriveConnectivityService driveConnectivityService, IDSLoggerManager loggerManager)
    {
      this.loggerManager = loggerManager;
      this.driveConnectivityService = driveConnectivityService;
    }

    /// <summary>
    /// Returns false and leaves the model untouched unless config, Settings and Signals are all
    /// present; otherwise signals and triggers are rebuilt from scratch.
    /// </summary>
    public virtual bool CopyConfigToModel(IDataLoggerConfig config, IDataLoggerViewModel model)
    {
      if (config != null && model?.Settings != null && model?.Signals != null)
      {
        model.Settings.Index = config.Index;
        model.Settings.BoardIdentifier = config.BoardIdentifier;
        model.Settings.Interval = config.Interval;
        model.Settings.PostTriggerTime = config.PostTriggerTime;

        // Clearing first makes the copy a replacement, not a merge, so loading the same config
        // twice yields no duplicate signals.
        model.Signals.Clear();
        foreach (var signal in config.GetSignals())
        {
          // A binding is read as a signal definition first, and only if that fails as a plain
          // parameter address, which is turned into a definition; bindings that fit neither are
          // skipped silently.
          if (!ParameterSignalDefinition.TryParse(signal.DataBinding, out ParameterSignalDefinition definition)
              && ParameterAddress.TryParse(signal.DataBinding, out ParameterAddress address))
          {
            definition = new ParameterSignalDefinition(address.GroupNumber, address.Index);
          }

          if (definition != null)
          {
            // The lambda defers the drive lookup, so AddDataItem decides when, and whether, to
            // query the connected device.
            LiveDataItem item = AddDataItem(definition, model.Settings.BoardIdentifier, () => GetParameter(definition, model.Settings.BoardIdentifier));
            if (item != null)
            {
              model.Signals.Add(item);
            }
          }
        }

        model.Settings.ClearTriggers();
        foreach (var trigger in config.GetTriggers())
        {
          if (trigger != null)
          {
            // AddTriggerSettings may refuse an index and return null, in which case that saved
            // trigger is dropped.
            var triggerSettings = model.Settings.AddTriggerSettings(trigger.TriggerIndex);
            if (triggerSettings != null)
            {
              CopyTriggerConfigToViewModel(trigger, triggerSettings);
            }
          }
        }

        return true;
      }

      return false;
    }

    /// <summary>
    /// Only runs once the drive has reported its properties (IsDataFilled); samples are plotted
    /// only if they have also been uploaded.
    /// </summary>
    public virtual bool CopyDataLoggerToModel(IDataLoggerManager datalogger, IDataLoggerViewModel model)
    {
      if (model?.Settings != null && datalogger != null)
      {
        if (datalogger.IsDataFilled)
        {
          var prop = datalogger.Properties;
          DataloggerProperties properties = prop.Value;
          model.AvailableSignalsCount = properties.NumberOfSignals;
          model.Settings.Interval = GetIntervalInMilliseconds(datalogger);
          // Depends on the interval set just above, because post-trigger time is interval times
          // PostTriggerCount.
          model.Settings.PostTriggerTime = GetPostTriggerTime(datalogger, model.Settings.Interval);
          model.Settings.UpdateStatus(datalogger.Status);

          model.Settings.ClearTriggers();
          foreach (var trigger in datalogger.TriggersData)
          {
            var triggerSettings = model.Settings.AddTriggerSettings(trigger.Value.Index);
            if (triggerSettings != null)
            {
              triggerSettings.TriggerId = trigger.Value.Identyfier;
              triggerSettings.Properties.CopyFrom(trigger.Value.Properties);
              TriggerDeserialization(trigger.Value.Settings, triggerSettings);
            }
          }

          // Computed before the signal loop so every signal shares one time axis with the trigger
          // at x = 0.
          int preTriggerSamplesCount = GetPreTriggerSamplesCount(datalogger);
          model.Signals.Clear();

          for (int i = 0; i < datalogger.Configuration.SignalTable.Count; i++)
          {
            DataLoggerSignal signal = datalogger.Configuration.SignalTable[i];
            // Reading stops at the first signal that is not type 1, the only type
            // CopyModelToDataLogger writes, so signal index i stays aligned with sample-set index
            // i.
            if (signal.Type != 1)
            {
              break;
            }

            var definition = new ParameterSignalDefinition(signal.Id);
            LiveDataItem item = AddDataItem(definition, model.Settings.BoardIdentifier, () => GetParameter(definition, model.Settings.BoardIdentifier));
            if (item == null)
            {
              // Stopping, rather than skipping, here also keeps signal and sample-set indices
              // aligned.
              break;
            }

            if (datalogger.IsDataUploaded)
            {
              DataloggerSampleSets currentSamples = datalogger.Samples;
              // A signal with no matching sample set is still added, just without points.
              if (i < currentSamples.SampleSet.Length)
              {
                DataloggerSampleSet samples = datalogger.Samples.SampleSet[i];
                double interval = MathEx.MilisecondsToSeconds((int)model.Settings.Interval);
                // Example: 100 samples with PostTriggerCount 40 gives 60 pre-trigger samples; if
                // the interval converts to 0.01 s, the first point sits at -0.6 and sample 60
                // lands at 0.
                double sampleTime = -1 * preTriggerSamplesCount * interval;
                double[] values = samples.Samples;
                for (var x = 0; x < values.Length; x++)
                {
                  double y = values[x];
                  item.AddXY(sampleTime, y);
                  sampleTime += interval;
                }

                // Points are added one by one and then flushed once, after the whole series is
                // built.
                item.Flush();
              }
            }

            model.Signals.Add(item);
          }

          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Writes the view model back into the drive's configuration; nothing is sent here, only the
    /// in-memory configuration and trigger data change.
    /// </summary>
    public virtual bool CopyModelToDataLogger(IDataLoggerViewModel model, IDataLoggerManager datalogger)
    {
      if (model?.Settings == null || datalogger == null || !datalogger.IsDataFilled)
      {
        return false;
      }

      // A null result means no supported time level and multiplier give the interval, and the
      // previous TimeLevel and Multiplier stay as they are.
      Tuple<uint, ushort> timeLevel = GetTriggerTimelevelForTimeInMijli(datalogger, model.Settings.Interval);
      if (timeLevel != null)
      {
        datalogger.Configuration.TimeLevel = timeLevel.Item1;
        datalogger.Configuration.Multiplier = timeLevel.Item2;
      }

      // Integer division: PostTriggerTime 505 with Interval 10 gives 50 samples; a zero interval
      // leaves the old count in place.
      if (model.Settings.Interval != 0)
      {
        datalogger.Configuration.PostTriggerCount = model.Settings.PostTriggerTime / model.Settings.Interval;
      }

      datalogger.Configuration.SignalTable.Clear();
      foreach (LiveDataItem item in model.Signals.OfType<LiveDataItem>())
      {
        if (item?.ParameterAddress != null)
        {
          DataLoggerSignal signal = new DataLoggerSignal();
          // Type 1 and format 0 mark a parameter signal, which is what CopyDataLoggerToModel reads
          // back.
          signal.Type = 1;
          signal.Id = ParameterSignalDefinition.ToDriveFormat(item.ParameterAddress.GroupNumber, item.ParameterAddress.Index);
          signal.DataFormat = 0;
          datalogger.Configuration.SignalTable.Add(signal);
        }
      }

      // Every existing trigger is first given this fixed type; triggers the view model then fills
      // overwrite it, and any left unmatched keep it.
      datalogger.TriggersData.Values.Where(x => x != null).ForEach(x => x.Settings.Type = (TriggerType)2048);
      FilledIndividualTriggerSettings(model.Settings.GetTriggers(), datalogger);

      return true;
    }

    /// <summary>
    /// Restores a model from a loaded plot; the BoardPlatformType argument is not read here.
    /// </summary>
    public virtual bool CopyPlotToModel(PlotDeserializationResult plot, IDataLoggerViewModel model, BoardPlatformType type)
    {
      Dictionary<string, string> properties = plot?.MetaData?.CustomPropertiesAsString;
      if (properties == null)
      {
        return false;
      }

      // The Empty instance is rejected only after the metadata check, so a plot without custom
      // properties also counts as a failure.
      if (plot == PlotDeserializationResult.Empty)
      {
        return false;
      }

      model.Signals.Clear();
      model.Signals.AddRange(plot.Items);

      // Each setting changes only if its key exists and parses; otherwise the model keeps its
      // current value.
      updateObjectSetter<ushort>(properties, PlotConstants.ObserverIndexProperty, val => model.Settings.Index = val);
      updateObjectSetter<string>(properties, PlotConstants.BoardIdentifierProperty, val => model.Settings.BoardIdentifier = val);
      updateObjectSetter<uint>(properties, PlotConstants.IntervalTimeProperty, val => model.Settings.Interval = val);
      updateObjectSetter<uint>(properties, PlotConstants.PostTriggerTimeProperty, val => model.Settings.PostTriggerTime = val);

      model.Settings.ClearTriggers();
      // Keys are read for indices 0 to 7 and reading stops at the first missing one, so triggers
      // saved under a higher TriggerIndex, or after a gap, are not restored.
      for (uint index = 0; index < 8; index++)
      {
        // Must match the prefix built in persistDeviceViewmodelInTempFile, where the number is the
        // trigger's TriggerIndex.
        string auxKeyPrefix = String.Format("{0}{1}{2}{3}.", "Trigger", PlotConstants.SplitterHierarchyElement, PlotConstants.ObserverIndexProperty, index);

        string prop = auxKeyPrefix + PlotConstants.TriggerIndexProperty;
        if (!properties.ContainsKey(prop))
        {
          break;
        }

        // Stays 0 if the stored value cannot be parsed as a ushort.
        ushort triggerIndex = 0;
        updateObjectSetter<ushort>(properties, prop, val => triggerIndex = val);

        var newTrigger = model.Settings.AddTriggerSettings(triggerIndex);
        if (newTrigger == null)
        {
          break;
        }

        updateObjectSetter<TriggerType>(properties, auxKeyPrefix + PlotConstants.TriggerTypeProperty, val => newTrigger.Type = val);
        updateObjectSetter<uint>(properties, auxKeyPrefix + PlotConstants.TimeLevelProperty, val => newTrigger.TimeLevel = val);
        updateObjectSetter<string>(properties, auxKeyPrefix + PlotConstants.TriggerVariableProperty, val => newTrigger.Variable = val);
        updateObjectSetter<float>(properties, auxKeyPrefix + PlotConstants.TriggerHysteresisProperty, val => newTrigger.Hysteresis = val);
        updateObjectSetter<float>(properties, auxKeyPrefix + PlotConstants.TriggerLevelProperty, val => newTrigger.Level = val);
      }

      return true;
    }

    /// <summary>
    /// Always returns a config; with no settings it is a fresh, empty DataLoggerConfig.
    /// </summary>
    public virtual IDataLoggerConfig CreateConfigFromModel(IDataLoggerViewModel model)
    {
      DataLoggerConfig config = new DataLoggerConfig();
      if (model?.Settings == null)
      {
        return config;
      }

      config.Index = model.Settings.Index;
      config.BoardIdentifier = model.Settings.BoardIdentifier;
      config.Interval = model.Settings.Interval;
      config.PostTriggerTime = model.Settings.PostTriggerTime;

      // Signals are stored as definition strings, which CopyConfigToModel parses back.
      IEnumerable<string> signals = model.Signals?.Select(x => new ParameterSignalDefinition(x.ParameterAddress.GroupNumber, x.ParameterAddress.Index).Value);
      if (signals != null)
      {
        config.AddSignals(signals);
      }

      IEnumerable<IDataLoggerTriggerConfig> triggers = model.Settings?.GetTriggers()?.Select(TriggerSerialization);
      if (triggers != null)
      {
        config.AddTriggers(triggers);
      }

      return config;
    }

    /// <summary>
    /// Returns the shared Empty result and logs a warning when settings are missing; otherwise a
    /// new result holding clones of the model's items.
    /// </summary>
    public virtual PlotDeserializationResult CreatePlotFromModel(IDataLoggerViewModel model, string boardIdentifier, BoardPlatformType type)
    {
      PlotDeserializationResult result = new PlotDeserializationResult();
      if (model?.Settings == null)
      {
        loggerManager.LogWarning("Cannot create a plot: the data logger settings are missing.");
        return PlotDeserializationResult.Empty;
      }

      List<DataItem> items = new List<DataItem>();
      List<string> itemNames = new List<string>();
      foreach (DataItem item in model.Signals)
      {
        // Items are deduplicated by display name, keeping the first; the same names list becomes
        // the metadata's ItemNames, so the two stay in step.
        if (!itemNames.Contains(item.DisplayName))
        {
          itemNames.Add(item.DisplayName);
          items.Add(item.Clone() as DataItem);
        }
      }

      result.Items = new List<DataItem>(items);
      result.MetaData = CreateMetadata(model, itemNames, type);
      return result;
    }

        /// <summary>
        /// Two passes: first each view-model trigger whose TriggerId already exists in the drive's
        /// trigger data fills that entry; then the remaining view-model triggers, sorted by
        /// TriggerIndex, are paired in turn with the drive triggers not yet filled.
        /// </summary>
        private static void FilledIndividualTriggerSettings(IEnumerable<ITriggerSettingsViewModel> allSuported, IDataLoggerManager datalogger)
        {
            HashSet<ushort> filledTriggerIds = new HashSet<ushort>();
            // This query is deferred, so it runs only after the first loop and therefore excludes
            // every id that loop filled.
            var suported = from x in allSuported where !filledTriggerIds.Contains(x.TriggerId) select x;
            foreach (var sups in allSuported)
            {
                if (datalogger.TriggersData.ContainsKey(sups.TriggerId))
                {
                    FillTrigger(sups, datalogger.TriggersData[sups.TriggerId]?.Settings, datalogger.Id);
                    // The id counts as filled even when the drive entry has no settings and
                    // FillTrigger does nothing.
                    filledTriggerIds.Add(sups.TriggerId);
                }
            }

            if (filledTriggerIds.Count != datalogger.TriggersData.Count)
            {
                var suportedOrdered = suported.OrderBy(x => x.TriggerIndex).ToList();
                var currentTriggerData = datalogger.TriggersData.Where(x => filledTriggerIds.Contains(x.Key) == false).Select(x => x.Value).ToList();
                // Pairing stops at the shorter list; extra triggers on either side stay unfilled.
                for (int index = 0; (index < suportedOrdered.Count) && (index < currentTriggerData.Count); index++)
                {
                    FillTrigger(suportedOrdered[index], currentTriggerData[index]?.Settings, datalogger.Id);
                }
            }
        }

        /// <summary>
        /// Falls back to 1 rather than 0 when nothing is known, a value that is safe to divide by
        /// in CopyModelToDataLogger.
        /// </summary>
        private static uint GetIntervalInMilliseconds(IDataLoggerManager datalogger)
        {
            if (datalogger == null) { return 1; }
            if (!datalogger.IsDataFilled) { return 1; }
            DataloggerProperties properties = datalogger.Properties.Value;
            if (properties.TimeLevels.Count == 0) { return 1; }
            uint timeLevelIndex = datalogger.Configuration.TimeLevel;
            // Example: time levels [100, 250, 1000] with TimeLevel 2 and Multiplier 3 give 3000
            // microseconds, which MicrosecondsToMiliseconds converts for the view model.
            return (uint)MathEx.MicrosecondsToMiliseconds((int)GetTimelevelForIndex((int)timeLevelIndex, properties.TimeLevels, datalogger.Configuration.Multiplier));
        }

        private static uint GetPostTriggerTime(IDataLoggerManager datalogger, uint interval)
        {
            if (datalogger?.Configuration == null) { return 0; }
            // Example: interval 10 with PostTriggerCount 50 gives 500.
            return interval * datalogger.Configuration.PostTriggerCount;
        }

        private static int GetPreTriggerSamplesCount(IDataLoggerManager datalogger)
        {
            if (datalogger?.Configuration == null) { return 0; }
            DataloggerSampleSet[] sampleSets = datalogger.Samples.SampleSet;
            if (sampleSets == null || sampleSets.Length == 0) { return 0; }
            // The longest sample set sets the total sample count; subtracting the post-trigger
            // count leaves the samples recorded before the trigger.
            return (int)(sampleSets.Max(x => x.Samples?.Length ?? 0) - datalogger.Configuration.PostTriggerCount);
        }

        private static bool CopyTriggerConfigToViewModel(IDataLoggerTriggerConfig config, ITriggerSettingsViewModel settings)
        {
            if (settings == null) { return false; }
            if (config == null) { return false; }
            settings.Type = config.Type;
            settings.Hysteresis = config.Hysteresis;
            settings.Level = config.Level;
            settings.TimeLevel = config.TimeLevel;
            settings.Variable = config.Variable;
            return true;
        }

        /// <summary>
        /// Copies one view-model trigger into the drive's trigger settings; the multiplier is
        /// always reset to 1 and the owning logger id is stamped on.
        /// </summary>
        private static bool FillTrigger(ITriggerSettingsViewModel source, TriggerSettings target, ushort loggerId)
        {
            if (source == null) { return false; }
            if (target == null) { return false; }
            target.Hysteresis = source.Hysteresis;
            target.Level = source.Level;

            target.TimeLevel = source.TimeLevel;
            var variabledef = source.VariableDefinition;
            // With no parsed variable definition, the drive variable is written as 0.
            target.Variable = (variabledef != null) ? variabledef.ToDriveFormat() : 0;
            target.VariableType = (uint)source.VariableType;
            target.LoggerID = loggerId;
            target.Multiplier = 1;
            target.Type = source.Type;

            return true;
        }

        /// <summary>
        /// Reverse of FillTrigger: reads drive trigger settings into the view model, converting the
        /// double values to float.
        /// </summary>
        private static bool TriggerDeserialization(TriggerSettings settings, ITriggerSettingsViewModel viewModel)
        {
            if (viewModel == null) { return false; }
            if (settings == null) { return false; }

            viewModel.Type = settings.Type;
            viewModel.Hysteresis = (float)settings.Hysteresis;
            viewModel.Level = (float)settings.Level;
            viewModel.TimeLevel = settings.TimeLevel;

            // Only variable type 1 is turned into a parameter definition string; every other type
            // leaves the variable empty.
            if (settings.VariableType == 1)
            {
                ParameterSignalDefinition definition = new ParameterSignalDefinition(settings.Variable);
                viewModel.Variable = definition.Value;
            }
            else
            {
                viewModel.Variable = string.Empty;
            }

            return true;
        }

        /// <summary>
        /// Returns null for a null trigger; otherwise a config carrying the same six values
        /// CopyTriggerConfigToViewModel reads back, TriggerIndex included.
        /// </summary>
        private static IDataLoggerTriggerConfig TriggerSerialization(ITriggerSettingsViewModel triggerSettings)
        {
            if (triggerSettings == null) { return null; }
            DataLoggerTriggerConfig result = new DataLoggerTriggerConfig();
            result.Type = triggerSettings.Type;
            result.Hysteresis = triggerSettings.Hysteresis;
            result.Level = triggerSettings.Level;
            result.TimeLevel = triggerSettings.TimeLevel;
            result.Variable = triggerSettings.Variable;
            result.TriggerIndex = triggerSettings.TriggerIndex;
            return result;
        }

        /// <summary>
        /// Builds the plot's custom-property dictionary in memory and nothing else; a null model
        /// gives an empty dictionary, and a model without settings gives only the plot kind.
        /// </summary>
        private static Dictionary<string, string> persistDeviceViewmodelInTempFile(IDataLoggerViewModel model, BoardPlatformType type)
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            if (model == null)
                return result;

            result.Add(PlotConstants.PlotKindStringProperty, type.ToString());

            String prop = string.Empty;
            if (model.Settings != null)
            {
                prop = PlotConstants.ObserverIndexProperty;
                result.Add(prop, model.Settings.Index.ToString());

                prop = PlotConstants.BoardIdentifierProperty;
                result.Add(prop, model.Settings.BoardIdentifier);

                prop = PlotConstants.IntervalTimeProperty;
                result.Add(prop, model.Settings.Interval.ToString());

                prop = PlotConstants.PostTriggerTimeProperty;
                result.Add(prop, model.Settings.PostTriggerTime.ToString());

                // Serialize triggers

                foreach (ITriggerSettingsViewModel trigsett in model.Settings.GetTriggers())
                {
                    // Dictionary.Add throws on a repeated key, so every trigger must have its own
                    // TriggerIndex.
                    string auxKeyPrefix = String.Format("{0}{1}{2}{3}.", "Trigger", PlotConstants.SplitterHierarchyElement, PlotConstants.ObserverIndexProperty, trigsett.TriggerIndex);

                    prop = auxKeyPrefix + PlotConstants.TriggerIndexProperty;
                    result.Add(prop, trigsett.TriggerIndex.ToString());

                    prop = auxKeyPrefix + PlotConstants.TriggerTypeProperty;
                    result.Add(prop, trigsett.Type.ToString());

                    prop = auxKeyPrefix + PlotConstants.TimeLevelProperty;
                    result.Add(prop, trigsett.TimeLevel.ToString());

                    prop = auxKeyPrefix + PlotConstants.TriggerVariableProperty;
                    result.Add(prop, trigsett.Variable);

                    prop = auxKeyPrefix + PlotConstants.TriggerHysteresisProperty;
                    result.Add(prop, trigsett.Hysteresis.ToString());

                    prop = auxKeyPrefix + PlotConstants.TriggerLevelProperty;
                    result.Add(prop, trigsett.Level.ToString());
                }
            }

            return result;
        }

        /// <summary>
        /// Stamp uses local time, and the same names list given to CreatePlotFromModel becomes
        /// ItemNames.
        /// </summary>
        private static PlotMetadata CreateMetadata(IDataLoggerViewModel model, List<string> itemNames, BoardPlatformType type)
        {

            PlotMetadata result = new PlotMetadata()
            {
                FormatVersion = FormatVersion,
                SerializationContent = SerializationContent.All,
                Stamp = DateTime.Now,
                Comments = string.Empty,
                ItemNames = itemNames.ToArray(),
                Title = model.Name,
                CustomPropertiesAsString = persistDeviceViewmodelInTempFile(model, type)
            };
            return result;
        }

        /// <summary>
        /// Exact search using the drive's current multiplier; returns the first matching level
        /// index, or null when none matches.
        /// </summary>
        private static Tuple<uint, ushort> BestMatchTimeLevelAndMultiplierIndex(uint value,
            List<uint> supportedTimeLevels, ushort combinedMultipler)
        {
            for (int index = 0; index < supportedTimeLevels.Count; index++)
            {
                uint stl = GetTimelevelForIndex(index, supportedTimeLevels, combinedMultipler);
                if (value == stl)
                {
                    return new Tuple<uint, ushort>((uint)index, combinedMultipler);
                }
            }

            return null;
        }

            /// <summary>
            /// An out-of-range index falls back to level 0, and an empty list gives 0. Example:
            /// levels [100, 250, 1000], index 1, multiplier 2 gives 500.
            /// </summary>
            private static uint GetTimelevelForIndex(int timeLvlIndex, List<uint> supportedTimeLevels, ushort combinedMultipler)
            {
                if ((supportedTimeLevels == null) || (supportedTimeLevels.Count == 0)) { return 0; }
                if (timeLvlIndex >= supportedTimeLevels.Count) { timeLvlIndex = 0; }
                return supportedTimeLevels[timeLvlIndex] * combinedMultipler;
            }

            /// <summary>
            /// Fallback search: an exact level with multiplier 1 returns at once; otherwise each
            /// level that divides the value evenly is kept with the multiplier that reaches it, and
            /// the smallest multiplier wins. Example: 2000 with levels [100, 250, 1000] collects
            /// (0,20), (1,8) and (2,2), and returns (2,2).
            /// </summary>
            private static Tuple<uint, ushort> BestMatchClosestMlIndexAndMlsAtIndex(uint value, List<uint> supportedTimeLevels)
        {
            var guessList = new List<Tuple<uint, ushort>>();
            for (int index = 0; index < supportedTimeLevels.Count; index++)
            {
                ushort mult = 1;
                uint curr = GetTimelevelForIndex(index, supportedTimeLevels, mult);
                if (value == curr)
                {
                    return new Tuple<uint, ushort>((uint)index, mult);
                }

                var val = (double)value;
                var current = (double)curr;
                if ((val % current) == 0)
                {
                    mult = (ushort)(val / current);
                    curr = GetTimelevelForIndex(index, supportedTimeLevels, mult);
                    if (value == curr)
                    {
                        guessList.Add(new Tuple<uint, ushort>((uint)index, mult));
                    }
                }
            }

            // Returns null when no level divides the value evenly.
            return guessList.OrderBy(x => x.Item2).FirstOrDefault();
        }

        /// <summary>
        /// The view model keeps milliseconds while the drive's time levels are compared in
        /// microseconds, so the value is converted before either search.
        /// </summary>
        private static Tuple<uint, ushort> GetTriggerTimelevelForTimeInMijli(IDataLoggerManager datalogger, uint timeInMilliseconds)
        {
            if (datalogger.Properties.Value.TimeLevels.Count == 0) { return null; }
            uint value = (uint)MathEx.MilisecondsToMicroseconds((int)timeInMilliseconds);
            Tuple<uint, ushort> result = BestMatchTimeLevelAndMultiplierIndex(value, datalogger.Properties.Value.TimeLevels, datalogger.Configuration.Multiplier);
            if (result == null)
            {
                result = BestMatchClosestMlIndexAndMlsAtIndex(value, datalogger.Properties.Value.TimeLevels);
            }

            return result;
        }

        /// <summary>
        /// Strings are passed through as they are; every other type goes through the TryParse
        /// extension, and a missing key or failed parse leaves the target unchanged.
        /// </summary>
        private static void updateObjectSetter<T>(Dictionary<string, string> properties, string key, Action<T> setter)
        {
            if (setter == null) { return; }
            if (!properties.ContainsKey(key)) { return; }
            if (typeof(T) == typeof(string))
            {
                setter((T)(object)properties[key]);
                return;
            }

            if (properties[key].TryParse(out T resultT))
            {
                setter(resultT);
            }
        }

            private static double TotalTimeForBufferSized60PercetsFor16bitsMeasurements(IDataLoggerManager datalogger)
        {
            // Buffer size times multiplier, divided by 4, then by signal count times the selected
            // time level, then by 1,000,000.
            return datalogger.Properties.Value.BufferSize * datalogger.Configuration.Multiplier / 4.0 / (datalogger.Configuration.SignalTable.Count * datalogger.Properties.Value.TimeLevels[(int)datalogger.Configuration.TimeLevel]) / 1000000.0;
        }

            /// <summary>
            /// Builds a live item once an address is known; display name and OPC node id come from
            /// the drive parameter when one is available, and otherwise from the address text.
            /// </summary>
            private LiveDataItem AddDataItem(ISignalDefinition item, string boardIdentifier, Func<IParameter> createStandardItem)
        {
            if (item == null) { return null; }
            string displayName = string.Empty;
            string opcNodeId = string.Empty;
            ParameterAddress address = null;
            try
            {
                // The address is taken first, so an exception later in the lookup still leaves an
                // item to build.
                address = item.GetAddress(boardIdentifier);
                if (createStandardItem != null)
                {
                    var param = createStandardItem();
                    if (param != null)
                    {
                        displayName = param.ToString(BindingConstants.ParameterDisplayFormat);

                        if (param.Address != null)
                        {
                            opcNodeId = string.Format(BindingConstants.ParameterOpcFormat, boardIdentifier, BindingConstants.OPCDATAITEMNAME, param.Address.RelativeAddress);

                            if (param.Channel != null)
                            {
                                // When the parameter has a channel, its channel-specific OPC
                                // address replaces the formatted default.
                                opcNodeId = param.Address.ToOpcFormat(param.Channel).GetFullAddress();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Lookup failures are only logged; the finally block still fills in fallback
                // names.
                loggerManager.LogWarning(ex.Message);
            }
            finally
            {
                if (address != null)
                {
                    if (string.IsNullOrEmpty(displayName))
                    {
                        // Offline, GetParameter returns null, so the item is named by its address
                        // form and bound to that same text.
                        displayName = address.ParameterForm;
                    }

                    if (string.IsNullOrEmpty(opcNodeId))
                    {
                        opcNodeId = displayName;
                    }
                }
            }

            // No address means no item; callers treat null as "skip" in CopyConfigToModel and
            // "stop" in CopyDataLoggerToModel.
            return address != null ? new LiveDataItem(displayName, address) { DataBinding = opcNodeId } : null;
        }

            /// <summary>
            /// Returns null whenever the service is missing, the device is not connected, the
            /// address can't be resolved or the lookup throws; callers never see an exception.
            /// </summary>
            private IParameter GetParameter(ISignalDefinition item, string boardIdentifier)
        {
            IParameter param = null;
            if (item == null) { return null; }
            if (driveConnectivityService == null) { return null; }
            if (!driveConnectivityService.IsConnectedToDevice) { return null; }
            try
            {
                ParameterAddress address = item.GetAddress(boardIdentifier);
                if (address == null)
                {
                    param = null;
                }
                else
                {
                    param = driveConnectivityService.GetParameter(address);
                }
            }
            catch
            {
                param = null;
            }

            return param;
        }
    }
}

/*
 * Drives a set of twenty LED indicators for two connectors, X113 and X114, plus the safety-module
 * type and revision text, and raises property-change notifications for a bound view. A drive
 * parameter source supplies two parameters from group 200. Their bit values switch the DI and DO
 * LEDs on and off, and they are re-read on connect, on disconnect and when a parameter reports
 * "Online". A list of safety parameters decides which LEDs are in use and whether the two TP LEDs
 * are lit. Type and revision come from the safety-module provider for the attached drive. They are
 * re-queried until a read counts as Good, which happens only for a non-blank value read while
 * logged in.
 */
namespace SafetySetting2.ViewModel.LedIndicator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.ComponentModel;
    using System.Text.RegularExpressions;
    using Core.Lib.BaseClass;
    using Core.Lib.Interface;
    using Core.Lib.Extensions;
    using SafetySetting2.Models;
    using SafetySetting2.Providers;
    using Core.Lib.Events;
    using FirmwareManager;

    /// <summary>
    /// Implements its own notification plumbing, with a lock-free event accessor and a private
    /// raiser, and owns the LED view models, disposing them in Dispose.
    /// </summary>
    internal class IoDisplayStatusViewModel : INotifyPropertyChanged, IDisposable
    {
        public const string LineX113 = "X113";
        public const string LineX114 = "X114";

        protected ILocalizationProvider localizationProvider;
        private readonly string fsoModuleRevisionCustomLabel;
        private readonly ISafetyModuleTypeAndSwVersionProvider safetyModuleTypeAndSwVersionProvider;
        private IUiDrive currentDrive;
        /// <summary>
        /// These track how trustworthy the last type and revision reads were. Anything other than
        /// Good makes the next update query the provider again; Good freezes the value until the
        /// drive is detached.
        /// </summary>
        private FsoReadQuality lastFsoRevisionReadQuality;
        private FsoReadQuality lastFsoTypeReadQuality;
        /// <summary>
        /// These hold the view models resolved from group 200, index 3 (input bits) and index 4
        /// (output bits). Each is subscribed and marked Online while held, and is unsubscribed and
        /// taken offline by ResetDriveParameters.
        /// </summary>
        private ParameterViewModel mioParametersFromMT206;
        private ParameterViewModel mioParametersFromMT207Connector;
        private IDriveParameterSource driveParametersSource;
        /// <summary>
        /// This backing delegate lies behind the custom PropertyChanged accessors. Dispose clears
        /// it so that no handler outlives the object.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;
        private string fsoRevision = string.Empty;
        private string fsoType = string.Empty;
        private LedIndicatorViewModel x1131Di;
        private LedIndicatorViewModel x11310Tp;
        private LedIndicatorViewModel x1132Di;
        private LedIndicatorViewModel x1133Di;
        private LedIndicatorViewModel x1134Di;
        private LedIndicatorViewModel x1135Gnd;
        private LedIndicatorViewModel x1136Gnd;
        private LedIndicatorViewModel x1137Do;
        private LedIndicatorViewModel x1138Do;
        private LedIndicatorViewModel x1139Do;
        private LedIndicatorViewModel x1141Di;
        private LedIndicatorViewModel x11410Tp;
        private LedIndicatorViewModel x1142Di;
        private LedIndicatorViewModel x1143Di;
        private LedIndicatorViewModel x1144Di;
        private LedIndicatorViewModel x1145Gnd;
        private LedIndicatorViewModel x1146Gnd;
        private LedIndicatorViewModel x1147Do;
        private LedIndicatorViewModel x1148Do;
        private LedIndicatorViewModel x1149Do;
        /// <summary>
        /// Once set, this makes later Dispose calls and AttachToDrive return without doing
        /// anything.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Creates the ten LEDs for each connector, labelled by connector and numbered 1 to 10.
        /// Positions 1–4 are DI, 5–6 GND, 7–9 DO and 10 TP. The Line and Position values given here
        /// are what UpdateBySafetyParameters later matches against parameter values.
        /// </summary>
        public IoDisplayStatusViewModel(ILocalizationProvider localizationProvider, ISafetyModuleTypeAndSwVersionProvider safetyModuleTypeAndSwVersionProvider)
        {
            fsoModuleRevisionCustomLabel = this.GetValueOfType<string>(VisualString.General_Firmware);
            this.localizationProvider = localizationProvider;
            // A language switch only changes the translated prefix of FsoModuleRevisionLabel, so
            // the handler re-raises just that property.
            this.localizationProvider.LanguageChanging += this.LocalizationProvider_LanguageChanged;
            X113_1_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 1);
            X113_2_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 2);
            X113_3_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 3);
            X113_4_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 4);
            X113_5_GND = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 5);
            X113_6_GND = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 6);
            X113_7_DO = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 7);
            X113_8_DO = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 8);
            X113_9_DO = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 9);
            X113_10_TP = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X113), 10);
            X114_1_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 1);
            X114_2_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 2);
            X114_3_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 3);
            X114_4_DI = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 4);
            X114_5_GND = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 5);
            X114_6_GND = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 6);
            X114_7_DO = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 7);
            X114_8_DO = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 8);
            X114_9_DO = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 9);
            X114_10_TP = new LedIndicatorViewModel(this.GetValueOfType<string>(VisualString.LedIndicator_X114), 10);
            this.safetyModuleTypeAndSwVersionProvider = safetyModuleTypeAndSwVersionProvider;
        }
        /// <summary>
        /// The add and remove accessors use a compare-and-swap loop instead of a lock. Each pass
        /// builds the new combined delegate from a snapshot and retries if another thread changed
        /// the field in between, so concurrent subscribe and unsubscribe calls are not lost.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                var comparand = propertyChanged;
                while (true)
                {
                    var current = comparand;
                    var next = (PropertyChangedEventHandler) Delegate.Combine(current, value);
                    // CompareExchange returns the value it found. If that equals the snapshot, the
                    // swap took effect; otherwise the loop retries using the fresher value.
                    comparand = Interlocked.CompareExchange(ref propertyChanged, next, current);
                    if (current == comparand) break;
                }
            }
            remove
            {
                var comparand = propertyChanged;
                while (true)
                {
                    var current = comparand;
                    var next = (PropertyChangedEventHandler) Delegate.Remove(current, value);
                    comparand = Interlocked.CompareExchange(ref propertyChanged, next, current);
                    if (current == comparand) break;
                }
            }
        }
        /// <summary>
        /// Returns an empty string while no revision is known, so the view shows nothing. For a
        /// revision such as "2.1", it returns the translated firmware label followed by ": 2.1".
        /// </summary>
        public string FsoModuleRevisionLabel
        {
            get
            {
                if (string.IsNullOrWhiteSpace(FsoRevision))
                {
                    return string.Empty;
                }

                return $"{localizationProvider.GetTranslation(fsoModuleRevisionCustomLabel)}: {FsoRevision}";
            }
        }
        public string FsoRevision
        {
            get => fsoRevision;
            // The comparison is ordinal, so a change in case alone counts as a change. The
            // computed label is notified together with the raw value because the label derives
            // from it.
            private set
            {
                if (string.Equals(fsoRevision, value, StringComparison.Ordinal))
                {
                    return;
                }
                fsoRevision = value;
                OnPropertyChanged("FsoModuleRevisionLabel");
                OnPropertyChanged("FsoRevision");
            }
        }
        public string FsoType
        {
            get => fsoType;
            private set
            {
                if (string.Equals(fsoType, value, StringComparison.Ordinal))
                {
                    return;
                }
                fsoType = value;
                OnPropertyChanged("FsoType");
            }
        }
        /// <summary>
        /// All twenty LED properties follow this same pattern: reference equality, with a
        /// notification only when the instance changes. Their private setters run only in the
        /// constructor and in Dispose.
        /// </summary>
        public LedIndicatorViewModel X113_1_DI
        {
            get => x1131Di;
            private set
            {
                if (x1131Di == value)
                {
                    return;
                }

                x1131Di = value;
                OnPropertyChanged(nameof(X113_1_DI));
            }
        }
        public LedIndicatorViewModel X113_10_TP
        {
            get => x11310Tp;
            private set
            {
                if (x11310Tp == value)
                {
                    return;
                }

                x11310Tp = value;
                OnPropertyChanged(nameof(X113_10_TP));
            }
        }
        public LedIndicatorViewModel X113_2_DI
        {
            get => x1132Di;
            private set
            {
                if (x1132Di == value)
                {
                    return;
                }

                x1132Di = value;
                OnPropertyChanged(nameof(X113_2_DI));
            }
        }
        public LedIndicatorViewModel X113_3_DI
        {
            get => x1133Di;
            private set
            {
                if (x1133Di == value)
                {
                    return;
                }

                x1133Di = value;
                OnPropertyChanged(nameof(X113_3_DI));
            }
        }
        public LedIndicatorViewModel X113_4_DI
        {
            get => x1134Di;
            private set
            {
                if (x1134Di == value)
                {
                    return;
                }

                x1134Di = value;
                OnPropertyChanged(nameof(X113_4_DI));
            }
        }
        public LedIndicatorViewModel X113_5_GND
        {
            get => x1135Gnd;
            private set
            {
                if (x1135Gnd == value)
                {
                    return;
                }

                x1135Gnd = value;
                OnPropertyChanged(nameof(X113_5_GND));
            }
        }
        public LedIndicatorViewModel X113_6_GND
        {
            get => x1136Gnd;
            private set
            {
                if (x1136Gnd == value)
                {
                    return;
                }

                x1136Gnd = value;
                OnPropertyChanged(nameof(X113_6_GND));
            }
        }
        public LedIndicatorViewModel X113_7_DO
        {
            get => x1137Do;
            private set
            {
                if (x1137Do == value)
                {
                    return;
                }

                x1137Do = value;
                OnPropertyChanged(nameof(X113_7_DO));
            }
        }
        public LedIndicatorViewModel X113_8_DO
        {
            get => x1138Do;
            private set
            {
                if (x1138Do == value)
                {
                    return;
                }

                x1138Do = value;
                OnPropertyChanged(nameof(X113_8_DO));
            }
        }
        public LedIndicatorViewModel X113_9_DO
        {
            get => x1139Do;
            private set
            {
                if (x1139Do == value)
                {
                    return;
                }

                x1139Do = value;
                OnPropertyChanged(nameof(X113_9_DO));
            }
        }
        public LedIndicatorViewModel X114_1_DI
        {
            get => x1141Di;
            private set
            {
                if (x1141Di == value)
                {
                    return;
                }

                x1141Di = value;
                OnPropertyChanged(nameof(X114_1_DI));
            }
        }
        public LedIndicatorViewModel X114_10_TP
        {
            get => x11410Tp;
            private set
            {
                if (x11410Tp == value)
                {
                    return;
                }

                x11410Tp = value;
                OnPropertyChanged(nameof(X114_10_TP));
            }
        }
        public LedIndicatorViewModel X114_2_DI
        {
            get => x1142Di;
            private set
            {
                if (x1142Di == value)
                {
                    return;
                }

                x1142Di = value;
                OnPropertyChanged(nameof(X114_2_DI));
            }
        }
        public LedIndicatorViewModel X114_3_DI
        {
            get => x1143Di;
            private set
            {
                if (x1143Di == value)
                {
                    return;
                }

                x1143Di = value;
                OnPropertyChanged(nameof(X114_3_DI));
            }
        }
        public LedIndicatorViewModel X114_4_DI
        {
            get => x1144Di;
            private set
            {
                if (x1144Di == value)
                {
                    return;
                }

                x1144Di = value;
                OnPropertyChanged(nameof(X114_4_DI));
            }
        }
        public LedIndicatorViewModel X114_5_GND
        {
            get => x1145Gnd;
            private set
            {
                if (x1145Gnd == value)
                {
                    return;
                }

                x1145Gnd = value;
                OnPropertyChanged(nameof(X114_5_GND));
            }
        }
        public LedIndicatorViewModel X114_6_GND
        {
            get => x1146Gnd;
            private set
            {
                if (x1146Gnd == value)
                {
                    return;
                }

                x1146Gnd = value;
                OnPropertyChanged(nameof(X114_6_GND));
            }
        }
        public LedIndicatorViewModel X114_7_DO
        {
            get => x1147Do;
            private set
            {
                if (x1147Do == value)
                {
                    return;
                }

                x1147Do = value;
                OnPropertyChanged(nameof(X114_7_DO));
            }
        }
        public LedIndicatorViewModel X114_8_DO
        {
            get => x1148Do;
            private set
            {
                if (x1148Do == value)
                {
                    return;
                }

                x1148Do = value;
                OnPropertyChanged(nameof(X114_8_DO));
            }
        }
        public LedIndicatorViewModel X114_9_DO
        {
            get => x1149Do;
            private set
            {
                if (x1149Do == value)
                {
                    return;
                }

                x1149Do = value;
                OnPropertyChanged(nameof(X114_9_DO));
            }
        }

        /// <summary>
        /// Replaces the source that supplies the group 200 parameters. The event subscription moves
        /// from the old source to the new one, then the LED parameters are re-resolved.
        /// </summary>
        public void SetDriveParametersSource(IDriveParameterSource driveParameterSource)
        {
            if(driveParametersSource != null)
            {
                driveParametersSource.ConnectionChanged -= DriveParameterSource_ConnectionChanged;
            }

            driveParametersSource = driveParameterSource;

            if (driveParametersSource != null)
            {
                driveParametersSource.ConnectionChanged += DriveParameterSource_ConnectionChanged;
            }

            // Reset runs after the swap yet still acts on the old parameter view models, because
            // the fields keep them until they are cleared. With a null source, Initialize finds no
            // group, so no new parameters are attached.
            ResetDriveParameters();
            InitializeDriveParameters();
        }

        /// <summary>
        /// Applies a safety-parameter list to the LEDs. IsInUse is set per LED from string
        /// matching, and IsOn is set for the two TP LEDs from group 100 flags. A null list leaves
        /// every LED unused and both TP LEDs off.
        /// </summary>
        public void UpdateBySafetyParameters(List<SafetyParameter> parameters)
        {
            // Reflection picks up every public instance property whose type is
            // LedIndicatorViewModel, which covers the twenty LEDs without naming them. A property
            // that is null, as after Dispose, is skipped by the type check below.
            var ledIndicatorsProperties = GetType().GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            // loop over LedIndicators
            foreach (var ledIndicator in ledIndicatorsProperties.Where(x => x?.PropertyType == typeof(LedIndicatorViewModel)) ?? Enumerable.Empty<System.Reflection.PropertyInfo>())
            {
                // An LED counts as in use if any parameter's string value matches its connector
                // line and position.
                if (ledIndicator.GetValue(this) is LedIndicatorViewModel ledIndicatorViewModel)
                {
                    // update the individual ledIndicators
                    ledIndicatorViewModel.IsInUse = parameters?.Any(x => IsParameterBitSet(x, ledIndicatorViewModel.Line, ledIndicatorViewModel.Position)) ?? false;
                }
            }

            // X113_10 lights when any group 100 parameter with index 33–36 has the value 1;
            // X114_10 does the same for indexes 37–40.
            X113_10_TP.IsOn = parameters?.Any(x => EvaluateTotpBackGearBrakeTest(x)) ?? false;
            X114_10_TP.IsOn = parameters?.Any(x => EvaluateTotpStandStillMonitoring(x)) ?? false;

            // The false argument means a value read here is at best marked Poor, so a later
            // logged-in update will read it again.
            UpdateFsoTypeAndRevision(false);
        }

        /// <summary>
        /// Stores the drive used for type and revision queries, then refreshes both values.
        /// </summary>
        internal void AttachToDrive(IUiDrive drive)
        {
            if (isDisposed)
            {
                return;
            }

            currentDrive = drive;

            UpdateFsoTypeAndRevision(false);
        }

        /// <summary>
        /// Refreshes FsoType and FsoRevision. With no drive, it clears both, resets their read
        /// quality to None and notifies the view. Otherwise, each value goes through
        /// TryUpdateFsoTypeAndRevisionSnapshot, which queries the provider only when the previous
        /// read was not Good.
        /// </summary>
        internal void UpdateFsoTypeAndRevision(bool ifLoggedIn)
        {
            if (currentDrive == null)
            {
                var tmpType = string.Empty;
                FsoType = tmpType;
                lastFsoTypeReadQuality = FsoReadQuality.None;

                var tmpRevision = string.Empty;
                FsoRevision = tmpRevision;
                lastFsoRevisionReadQuality = FsoReadQuality.None;

                // These explicit notifications fire even when the values were already empty, in
                // which case the setters would have stayed silent.
                OnPropertyChanged("FsoType");
                OnPropertyChanged("FsoModuleRevisionLabel");
                return;
            }

            // The type query also receives the drive parameter source. It notifies "FsoType"
            // whenever a query happens.
            var (type, typeReadQuality) = TryUpdateFsoTypeAndRevisionSnapshot(FsoType, "FsoType",
                (drive, loggedIn) => safetyModuleTypeAndSwVersionProvider.GetFsoTypeForDrive(drive, driveParametersSource, loggedIn), ifLoggedIn, lastFsoTypeReadQuality);

            FsoType = type;

            lastFsoTypeReadQuality = typeReadQuality;

            // The revision query notifies the computed label rather than FsoRevision, because the
            // label is what the view shows.
            var (fsoRevisionValue, revisionReadQuality) = TryUpdateFsoTypeAndRevisionSnapshot(FsoRevision, "FsoModuleRevisionLabel",
                (drive, loggedIn) => safetyModuleTypeAndSwVersionProvider.GetFsoVersionForDrive(drive, loggedIn), ifLoggedIn, lastFsoRevisionReadQuality);

            FsoRevision = fsoRevisionValue;

            lastFsoRevisionReadQuality = revisionReadQuality;
        }

        /// <summary>
        /// Runs the same update on a thread-pool thread, so PropertyChanged may be raised off the
        /// calling thread. It returns at once when no drive is attached.
        /// </summary>
        internal async Task UpdateFsoTypeAndVersionAsync(bool ifLoggedIn)
        {
            if (currentDrive == null)
            {
                return;
            }

            await Task.Run(() => { UpdateFsoTypeAndRevision(ifLoggedIn); });
        }

        /// <summary>
        /// Returns the parameter's value as uint, but only for Decimal or bit-mask parameters whose
        /// value type can be cast to uint. It returns null for a null parameter, any other type, or
        /// any exception, including a failed conversion.
        /// </summary>
        private static uint? GetParameterValueIfAvailable(ParameterViewModel parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            try
            {
                // A null value maps to object, which fails the castability check and leads to a
                // null result.
                var dataType = parameter.ValueAsObject?.GetType() ?? typeof(object);

                if (parameter.Type == DriveParameterType.Decimal || parameter.Parameter.BitMask)
                {
                    if (!dataType.IsCastableTo(typeof(uint)))
                    {
                        return null;
                    }

                    return Convert.ToUInt32(parameter.ValueAsObject);
                }
            }
            catch
            {
                return null;
            }

            return null;
        }

        /// <summary>
        /// Returns true for a SafetyParameter in group 100 with value type None, index 33–36 and a
        /// value that truncates to 1. For example, 1.7 becomes 1 and gives true, while 0.9 becomes
        /// 0 and gives false.
        /// </summary>
        private static bool EvaluateTotpBackGearBrakeTest(object arg)
        {
            if (!(arg is SafetyParameter parameter))
            {
                return false;
            }

            if (parameter.Value == null)
            {
                return false;
            }

            if (parameter.Group != 100)
            {
                return false;
            }

            if (parameter.ValueType != SafetyParameterType.None)
            {
                // looking for parameters with type set to "None".
                return false;
            }

            // The order of the indexes in this test has no effect; any of 33, 34, 35 or 36
            // qualifies.
            if (parameter.Index == 34 || parameter.Index == 35 || parameter.Index == 36 || parameter.Index == 33)
            {
                return (int)parameter.ValueAsDouble == 1;
            }

            return false;
        }

        /// <summary>
        /// Works like EvaluateTotpBackGearBrakeTest but for indexes 37–40, and it feeds X114_10_TP.
        /// </summary>
        private static bool EvaluateTotpStandStillMonitoring(object arg)
        {
            if (!(arg is SafetyParameter parameter))
            {
                return false;
            }

            if (parameter.Value == null)
            {
                return false;
            }

            if (parameter.Group != 100)
            {
                return false;
            }

            if (parameter.ValueType != SafetyParameterType.None)
            {
                // looking for parameters with type set to "None".
                return false;
            }

            if (parameter.Index == 38 || parameter.Index == 37 || parameter.Index == 40 || parameter.Index == 39)
            {
                return (int)parameter.ValueAsDouble == 1;
            }

            return false;
        }

        /// <summary>
        /// Tests one bit of the value. For bits = 10 (binary 1010), index 1 gives mask 2 and 10
        /// &amp; 2 = 2, so true; index 2 gives mask 4 and 10 &amp; 4 = 0, so false.
        /// </summary>
        private static bool IsParameterBitSet(uint bits, int index)
        {
            var bitValue = 1L << index;
            var andResult = (bits & bitValue) == bitValue;

            return andResult;
        }

        /// <summary>
        /// Filters the candidates for the LED in-use check. Only visible SafetyParameters with a
        /// non-null value of type None and a non-empty line go on to the pattern match.
        /// </summary>
        private static bool IsParameterBitSet(object arg, string line, int position)
        {
            if (!(arg is SafetyParameter parameter))
            {
                return false;
            }

            if (parameter.Value == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(line))
            {
                return false;
            }

            if (parameter.IsHidden)
            {
                return false;
            }

            if (parameter.ValueType != SafetyParameterType.None)
            {
                return false;
            }

            // A non-string value becomes null under the as cast, which IsBitValueSet treats as not
            // set.
            return IsBitValueSet(parameter.Value as string, line, position);
        }

        /// <summary>
        /// Returns false for an empty value or line. Otherwise it tests the value against the
        /// regular expression that string.Format produces from the constant, given the line, its
        /// lower-case form and the position as arguments.
        /// </summary>
        private static bool IsBitValueSet(string value, string line, int position)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            if (string.IsNullOrEmpty(line))
            {
                return false;
            }

            var pattern = string.Format("LINE_POSITION_PATTERN", line, line.ToLowerInvariant(), position);

            return Regex.IsMatch(value, pattern);
        }

        /// <summary>
        /// Decides whether to re-read one value and reports the quality of the result. After a Good
        /// read it returns the current value unchanged, without calling the provider. Otherwise it
        /// calls the provider: a blank result means None, logged in means Good, and not logged in
        /// means Poor. Example: a read of "A" while logged out gives Poor, so the next call queries
        /// again; a read of "A" while logged in gives Good, and later calls keep "A".
        /// </summary>
        private (string parameterValue, FsoReadQuality readQuality) TryUpdateFsoTypeAndRevisionSnapshot(
            string currentParameterValue,
            string collectionPropertyToNotify,
            Func<IUiDrive, bool, string> getUpdatedParameterValue,
            bool ifLoggedIn,
            FsoReadQuality lastReadQuality)
        {
            var parameterValue = currentParameterValue;

            if (lastReadQuality != FsoReadQuality.Good)
            {
                parameterValue = getUpdatedParameterValue(currentDrive, ifLoggedIn);

                if(string.IsNullOrWhiteSpace(parameterValue))
                {
                    lastReadQuality = FsoReadQuality.None;
                }
                else
                {
                    lastReadQuality = (ifLoggedIn ? FsoReadQuality.Good : FsoReadQuality.Poor);
                }

                // The notification fires after every actual query, even if the value is unchanged,
                // and the caller's setter may raise it again.
                OnPropertyChanged(collectionPropertyToNotify);
            }

            return (parameterValue, lastReadQuality);
        }

        /// <summary>
        /// Maps bits 0–3 of the index 3 parameter to X113 DI 1–4 and bits 4–7 to X114 DI 1–4. When
        /// no usable value exists, every DI LED is switched off.
        /// </summary>
        private void UpdateDigitalInputLeds()
        {
            var uint32MioParam206Index = GetParameterValueIfAvailable(mioParametersFromMT206);

            if (!uint32MioParam206Index.HasValue)
            {
                X113_1_DI.IsOn = false;
                X113_2_DI.IsOn = false;
                X113_3_DI.IsOn = false;
                X113_4_DI.IsOn = false;
                X114_1_DI.IsOn = false;
                X114_2_DI.IsOn = false;
                X114_3_DI.IsOn = false;
                X114_4_DI.IsOn = false;
                return;
            }

            X113_1_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 0);
            X113_2_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 1);
            X113_3_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 2);
            X113_4_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 3);
            X114_1_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 4);
            X114_2_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 5);
            X114_3_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 6);
            X114_4_DI.IsOn = IsParameterBitSet(uint32MioParam206Index.Value, 7);
        }

        /// <summary>
        /// Maps bits 0–2 of the index 4 parameter to X113 DO 7–9 and bits 4–6 to X114 DO 7–9; bit 3
        /// is not read. When no value is available, all six DO LEDs are switched off.
        /// </summary>
        private void UpdateDigitalOutputLeds()
        {
            var uint32Param207Index = GetParameterValueIfAvailable(mioParametersFromMT207Connector);

            if (!uint32Param207Index.HasValue)
            {
                X113_7_DO.IsOn = false;
                X113_8_DO.IsOn = false;
                X113_9_DO.IsOn = false;
                X114_7_DO.IsOn = false;
                X114_8_DO.IsOn = false;
                X114_9_DO.IsOn = false;
                return;
            }
            X113_7_DO.IsOn = IsParameterBitSet(uint32Param207Index.Value, 0);
            X113_8_DO.IsOn = IsParameterBitSet(uint32Param207Index.Value, 1);
            X113_9_DO.IsOn = IsParameterBitSet(uint32Param207Index.Value, 2);
            X114_7_DO.IsOn = IsParameterBitSet(uint32Param207Index.Value, 4);
            X114_8_DO.IsOn = IsParameterBitSet(uint32Param207Index.Value, 5);
            X114_9_DO.IsOn = IsParameterBitSet(uint32Param207Index.Value, 6);
        }

        private void LocalizationProvider_LanguageChanged(object _, LanguageChangedEventArgs __)
        {
            OnPropertyChanged("FsoModuleRevisionLabel");
        }

        /// <summary>
        /// Detaches from both group 200 parameters and takes them offline, then clears the fields
        /// so a later initialization starts fresh. The new delegates still unsubscribe correctly,
        /// because delegate equality compares the target and the method.
        /// </summary>
        private void ResetDriveParameters()
        {
            ResetMioParameters(mioParametersFromMT206, new PropertyChangedEventHandler(OnMioParameter206PropertyChanged));
            mioParametersFromMT206 = null;
            ResetMioParameters(mioParametersFromMT207Connector, new PropertyChangedEventHandler(OnMioParameter207PropertyChanged));
            mioParametersFromMT207Connector = null;
        }

        /// <summary>
        /// Resolves group 200, index 3 and index 4 from the current source. For each parameter
        /// found, it subscribes, shows its present value on the LEDs, then marks it Online. Later
        /// changes arrive through the handlers when the view model reports "Online".
        /// </summary>
        private void InitializeDriveParameters()
        {
            mioParametersFromMT206 = GetParameterByAddressOrDefault(200, 3);
            if (mioParametersFromMT206 != null)
            {
                mioParametersFromMT206.PropertyChanged += OnMioParameter206PropertyChanged;
                UpdateDigitalInputLeds();
                mioParametersFromMT206.Parameter.Online = true;
            }

            mioParametersFromMT207Connector = GetParameterByAddressOrDefault(200, 4);
            if (mioParametersFromMT207Connector != null)
            {
                mioParametersFromMT207Connector.PropertyChanged += OnMioParameter207PropertyChanged;
                UpdateDigitalOutputLeds();
                mioParametersFromMT207Connector.Parameter.Online = true;
            }

            // Type and revision are refreshed too, since the source is also passed to the type
            // query.
            UpdateFsoTypeAndRevision(false);
        }

        /// <summary>
        /// Reacts only to "Online" notifications and ignores every other property, then recomputes
        /// the DI LEDs from the current value.
        /// </summary>
        private void OnMioParameter206PropertyChanged(object _, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (!string.Equals(propertyChangedEventArgs.PropertyName, "Online", StringComparison.Ordinal))
            {
                return;
            }

            UpdateDigitalInputLeds();
        }

        private void OnMioParameter207PropertyChanged(object _, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (!string.Equals(propertyChangedEventArgs.PropertyName, "Online", StringComparison.Ordinal))
            {
                return;
            }
            UpdateDigitalOutputLeds();
        }

        /// <summary>
        /// On a common connect, the parameter view models are resolved again from the source. On a
        /// disconnect, the LEDs are recomputed from whatever values remain, which turns them off if
        /// no usable value is left. Other event types are ignored.
        /// </summary>
        private void DriveParameterSource_ConnectionChanged(object _, ConnectionChangedEventArgs arguments)
        {
            switch (arguments.EventType)
            {
                case ConnectionEventType.CommonConnect:
                    ResetDriveParameters();
                    InitializeDriveParameters();
                    break;
                case ConnectionEventType.Disconnected:
                    UpdateDigitalInputLeds();
                    UpdateDigitalOutputLeds();
                    break;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The flag is set before the disposing check, so a repeat call returns early in both
        /// cases. Managed cleanup runs only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            isDisposed = true;

            if (!disposing)
            {
                return;
            }

            // Parameters are released and the source unsubscribed first, so that no connection or
            // parameter event can reach the LEDs while they are being disposed.
            ResetDriveParameters();
            if (driveParametersSource != null)
            {
                driveParametersSource.ConnectionChanged -= DriveParameterSource_ConnectionChanged;
            }

            driveParametersSource = null;

            // Setting each LED property to null raises PropertyChanged to the still-attached
            // handlers. That is why propertyChanged is cleared only at the end.
            if (X113_1_DI != null)
            {
                X113_1_DI.Dispose();
            }

            X113_1_DI = null;

            if (X113_2_DI != null)
            {
                X113_2_DI.Dispose();
            }

            X113_2_DI = null;

            if (X113_3_DI != null)
            {
                X113_3_DI.Dispose();
            }

            X113_3_DI = null;

            if (X113_4_DI != null)
            {
                X113_4_DI.Dispose();
            }

            X113_4_DI = null;

            if (X113_5_GND != null)
            {
                X113_5_GND.Dispose();
            }

            X113_5_GND = null;

            if (X113_6_GND != null)
            {
                X113_6_GND.Dispose();
            }

            X113_6_GND = null;

            if (X113_7_DO != null)
            {
                X113_7_DO.Dispose();
            }

            X113_7_DO = null;

            if (X113_8_DO != null)
            {
                X113_8_DO.Dispose();
            }

            X113_8_DO = null;

            if (X113_9_DO != null)
            {
                X113_9_DO.Dispose();
            }

            X113_9_DO = null;

            if (X113_10_TP != null)
            {
                X113_10_TP.Dispose();
            }

            X113_10_TP = null;

            if (X114_1_DI != null)
            {
                X114_1_DI.Dispose();
            }

            X114_1_DI = null;

            if (X114_2_DI != null)
            {
                X114_2_DI.Dispose();
            }

            X114_2_DI = null;

            if (X114_3_DI != null)
            {
                X114_3_DI.Dispose();
            }

            X114_3_DI = null;

            if (X114_4_DI != null)
            {
                X114_4_DI.Dispose();
            }

            X114_4_DI = null;

            if (X114_5_GND != null)
            {
                X114_5_GND.Dispose();
            }

            X114_5_GND = null;

            if (X114_6_GND != null)
            {
                X114_6_GND.Dispose();
            }

            X114_6_GND = null;

            if (X114_7_DO != null)
            {
                X114_7_DO.Dispose();
            }

            X114_7_DO = null;

            if (X114_8_DO != null)
            {
                X114_8_DO.Dispose();
            }

            X114_8_DO = null;

            if (X114_9_DO != null)
            {
                X114_9_DO.Dispose();
            }

            X114_9_DO = null;

            if (X114_10_TP != null)
            {
                X114_10_TP.Dispose();
            }

            X114_10_TP = null;

            propertyChanged = null;
            currentDrive = null;
        }

        /// <summary>
        /// Copies the delegate into a local before testing it, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            var handler = propertyChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Does nothing when either the view model or its inner Parameter is null. Otherwise it
        /// unsubscribes the given handler and sets Online to false.
        /// </summary>
        private void ResetMioParameters(ParameterViewModel parameter, PropertyChangedEventHandler eventHandler)
        {
            if (parameter?.Parameter == null)
            {
                return;
            }

            parameter.PropertyChanged -= eventHandler;
            parameter.Parameter.Online = false;
        }

        /// <summary>
        /// Finds the group with the given index in the source's group list, then the parameter with
        /// the given index in that group. Any null along the way, a missing match or any exception
        /// gives null.
        /// </summary>
        private ParameterViewModel GetParameterByAddressOrDefault(int groupIndex, int index)
        {
            try
            {
                var uiDriveGroup = driveParametersSource?.GroupList?.FirstOrDefault(g => g.Index == groupIndex);

                if (uiDriveGroup == null)
                {
                    return null;
                }

                // The group's parameters are loaded on demand when the list is null or empty;
                // after loading, the lookup is tried again on the refreshed list.
                if (uiDriveGroup.ParameterList == null || uiDriveGroup.ParameterList.Count == 0)
                {
                    uiDriveGroup.LoadParameters(false);
                }

                return uiDriveGroup.ParameterList?.FirstOrDefault(p => p.Index == index);
            }
            catch
            {
                return null;
            }
        }
    }
}

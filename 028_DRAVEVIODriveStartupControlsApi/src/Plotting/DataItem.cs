using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms.DataVisualization.Charting;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using DRAVEVIO.WizardEngine.Api;
using Core.Lib.Extensions;
using ProtoBuf;

namespace DRAVEVIO.DriveStartup.Controls.Api.Plotting
{
    /// <summary>
    /// Data item is instance of signal and all its settings.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(DataItem.Tags.Inherited.LiveDataItem, typeof (LiveDataItem))]
    [Serializable]
    public abstract class DataItem : INotifyPropertyChanged, ICloneable
    {
        /// <summary>
        /// Data point in memory in bytes.
        /// DateTime is around 12 bytes in memory, points have two such values.
        /// </summary>
        public const int DefaultDataPointMemorySizeInBytes = 60;

        /// <summary>
        /// Scale default value
        /// </summary>
        public const double DefaultScaleValue = 1;

        /// <summary>
        /// Tag identifiers for proto serialization.
        /// </summary>
        public class Tags
        {
            public const int Bit = 1;
            public const int BufferSize = 2;
            public const int Changed = 12;
            public const int Color = 3;
            public const int Current = 14;
            public const int CurrentIndex = 4;
            public const int Data = 5;
            public const int DisplayFormat = 6;
            public const int DisplayName = 7;
            public const int Enabled = 8;
            public const int Index = 9;
            public const int InheritedTags = 100;
            public const int Offset = 10;
            public const int Scale = 11;
            public const int ParameterAddress = 13;
            public const int Translations = 15;

            #region Inner Classes

            /// <summary>
            /// Numbers reserved for inherited classes.
            /// These have greater values than tag numbers above.
            /// </summary>
            public class Inherited
            {
                /// <summary>
                /// Numbers for derived types are kept above the base-class tags so the two sets
                /// cannot collide.
                /// </summary>
                public const int LiveDataItem = 1000;
            }

            #endregion Inner Classes

            #region Constructors

            /// <summary>Initializes a new instance of the <see cref="DataItem.Tags" /> class.</summary>
            public Tags()
            {
            }

            #endregion Constructors
        }

        [OptionalField]
        public ParameterAddress m_parameterAddress;

        protected readonly Curve m_data = new Curve();

        /// <summary>
        /// Lock used for mutual exclusion purposes.
        /// </summary>
        private static readonly object _lock = new object();

        private int _bit = -1;
        private Color _color;
        private List<ITranslationEntry> _configpkgTranslations;

        [NonSerialized]
        private double _current = double.NaN;

        private int _currentConfigpkgLanguageEnum;
        private int _currentDriveLanguageEnum;
        private int _currentIndex;
        private Curve _data;
        private DisplayFormat _displayFormat;
        private string _displayName;
        private DRAVEVIO.WizardEngine.Api.IDriveLanguageTranslationsProvider _driveLanguageTranslationsProvider;
        private bool _enabled = true;
        private int _index;
        private int _maximumBufferSize;
        private double _maxDisplayedY;
        private double _minDisplayedY;

        private double _offset;

        [NonSerialized]
        private IPlotView _owner;

        private double _scale = DefaultScaleValue;

        [NonSerialized]
        private Series _series;

        private string _translatedDisplayName;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        protected DataItem()
        : this(String.Empty)
        {            
            
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="DataItem"/> class.
        /// </summary>
        protected DataItem(string displayName)
        {
            DisplayName = displayName;
            _configpkgTranslations = new List<ITranslationEntry>();
            _currentConfigpkgLanguageEnum = 1;
            _currentDriveLanguageEnum = 1;
            // The series name, chart area and legend all take the display name as it is at
            // construction. Changing DisplayName later does not rename them.
            Series = new Series(DisplayName)
            {
                ChartArea = DisplayName,
                IsVisibleInLegend = false,
                ChartType = SeriesChartType.FastLine,
                Legend = DisplayName,
                Name = DisplayName,
                EmptyPointStyle = {BorderWidth = 0, MarkerStyle = MarkerStyle.None},
                Tag = this
            };
            // NaN marks that no value has been received yet. Clear later sets the field to 0
            // directly and raises no change notification.
            Current = double.NaN;
            CurrentIndex = -1;
            Data = new Curve();
        }


        #endregion Constructors

        #region Events

        /// <summary>
        /// Event that is triggered when <see cref="Enabled"/> property changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler EnabledChanged;

        /// <summary>
        /// Event that is triggered when <see cref="Offset"/> property changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler OffsetChanged;

        /// <summary>
        /// Event that is triggered every time a property changes.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Event that is triggered every time scale value changes.
        /// </summary>
        [field: NonSerialized]
        public event EventHandler ScaleChanged;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets number of bit that this signal is to represent.
        /// </summary>
        /// <value>The bit.</value>
        [ProtoMember(Tags.Bit, IsRequired = true)]
        [Browsable(false)]
        public int Bit
        {
            get { return _bit; }
            set
            {
                _bit = value;
                // Any bit number of 0 or higher switches the series to a step line, which suits
                // 0/1 values. Setting Bit back to -1 does not restore the previous chart type.
                if (_bit > -1)
                {
                    Series.ChartType = SeriesChartType.StepLine;
                }
            }
        }

        /// <summary>
        /// Gets or sets count of items that are kept in the buffer
        /// </summary>
        [ProtoMember(Tags.BufferSize)]
        [Browsable(false)]
        public int BufferSize
        {
            get { return _maximumBufferSize; }
            set { _maximumBufferSize = value; }
        }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        [ColumnWidth(30)]
        [LocalizedDisplayName("Global.Color")]
        public Color Color
        {
            get { return _color; }
            set
            {
                Series.Color = value;
                _color = value;
            }
        }

        /// <summary>
        /// Gets the translations that come from Configpkg engine.
        /// </summary>
        /// <value>The configpkg translations.</value>
        [Browsable(false)]
        public List<ITranslationEntry> ConfigpkgTranslations
        {
            get { return _configpkgTranslations; }
            set { _configpkgTranslations = value; }
        }

        /// <summary>
        /// Gets the last received value of signal.
        /// </summary>
        [LocalizedDisplayName("DS.Plot.DataItem.Actual")]
        [ProtoMember(Tags.Current, IsRequired = true)]
        [ReadOnly(true)]
        public double Current
        {
            get { return _current; }
            set
            {
                // NaN never compares equal to itself, so assigning NaN while Current is already
                // NaN still raises PropertyChanged.
                if (_current != value)
                {
                    _current = value;
                    OnPropertyChanged("Current");
                }
            }
        }

        /// <summary>
        /// Gets the current selected language enum for Configpkg ex en=1 and es=3 etc
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public int CurrentConfigpkgLanguageEnum
        {
            get { return _currentConfigpkgLanguageEnum; }
        }

        /// <summary>
        /// Gets the current selected language enum for Drive langauge ex en=1 and es=3 etc
        /// </summary>
        /// <returns></returns>
        [Browsable(false)]
        public int CurrentDriveLanguageEnum
        {
            get { return _currentDriveLanguageEnum; }
        }

        /// <summary>
        /// Gets or sets the last *important* processed bit in received curve.
        /// </summary>
        /// <value>The current index.</value>
        [ProtoMember(Tags.CurrentIndex)]
        [Browsable(false)]
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set { _currentIndex = value; }
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <value>The data.</value>
        [ProtoMember(Tags.Data)]
        [Browsable(false)]
        public Curve Data
        {
            get { return _data; }
            set
            {
                _data = value;
            }
        }

        /// <summary>
        /// Gets or sets the display format.
        /// </summary>
        /// <value>The display format.</value>
        [ProtoMember(Tags.DisplayFormat, IsRequired = true)]
        [Browsable(false)]
        public DisplayFormat DisplayFormat
        {
            get { return _displayFormat; }
            set { _displayFormat = value; }
        }

        /// <summary>
        /// <para>Public property to access to display name using for the signal and computing knowledge base.</para>
        /// <para>Also to be used by translation errors.</para>
        /// </summary>
        /// <value>The display name.</value>
        [ProtoMember(Tags.DisplayName)]
        [ReadOnly(true)]
        [Browsable(false)]
        public virtual string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// Gets or sets the IDriveLanguageTranslationsProvider which is passing the translated langauge from ddf
        /// </summary>
        [Browsable(false)]
        public DRAVEVIO.WizardEngine.Api.IDriveLanguageTranslationsProvider DriveLanguageTranslationsProvider
        {
            get { return _driveLanguageTranslationsProvider; }
            set { _driveLanguageTranslationsProvider = value; }
        }

        /// <summary>
        /// Gets or sets whether this signal is to be displayed.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        [ColumnWidth(30)]
        [DefaultValue(true)]
        [LocalizedDisplayName("DS.Plot.DataItem.Enabled")]
        [ProtoMember(Tags.Enabled, IsRequired = true)]
        public virtual bool Enabled
        {
            get { return _enabled; }
            set
            {
                // Setting the same value returns early, so events fire only on a real change. The
                // series is kept in step with the flag.
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                Series.Enabled = value;
                OnEnabledChanged();
                OnPropertyChanged("Enabled");
            }
        }

        /// <summary>
        /// Gets the last X coordinate value of added data.
        /// </summary>
        /// <value>To put it in other words, it is the last time when last data has been sent for this signal.</value>
        [Browsable(false)]
        public double EndingPoint
        {
            // Returns 0 when no data has been stored yet.
            get { return Data.Count > 0 ? Data.Last().X : 0; }
        }

        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        /// <value>The index.</value>
        [ProtoMember(Tags.Index)]
        [Browsable(false)]
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        /// <summary>
        /// Gets the maximum displayed Y that was displayed for this signal.
        /// </summary>
        [Browsable(false)]
        public double MaxDisplayedY
        {
            // While disabled, both displayed extremes read as 0, so a hidden signal does not widen
            // the chart range.
            get { return !_enabled ? 0 : _maxDisplayedY; }
            private set { _maxDisplayedY = value; }
        }

        /// <summary>
        /// Gets the minimal displayed Y for this variable.
        /// </summary>
        [Browsable(false)]
        public double MinDisplayedY
        {
            get { return !_enabled ? 0 : _minDisplayedY; }
            private set { _minDisplayedY = value; }
        }

        /// <summary>
        /// Gets or sets the offset of vertical position.
        /// </summary>
        /// <value>The offset.</value>
        [ColumnWidth(50)]
        [DefaultValue(0d)]
        [DynamicProperty]
        [LocalizedDisplayName("DS.Plot.DataItem.Offset")]
        [ProtoMember(Tags.Offset, IsRequired = true)]
        public double Offset
        {
            get { return _offset; }
            set
            {
                // Changing the offset only raises events. The drawn points stay as they are until
                // they are redrawn.
                if (_offset == value) return;
                _offset = value;

                OnOffsetChanged(EventArgs.Empty);
                OnPropertyChanged("Offset");
            }
        }

        /// <summary>
        /// Gets the owner of this data item. Owner is <see cref="IPlotView"/>.
        /// </summary>
        [Browsable(false)]
        public IPlotView Owner
        {
            get { return _owner; }
            set { _owner = value; }
        }

        /// <summary>
        /// Gets or sets the address of parameter that is to be displayed in this signal.
        /// </summary>
        /// <value>The parameter address.</value>
        [ProtoMember(Tags.ParameterAddress)]
        [Browsable(false)]
        public ParameterAddress ParameterAddress
        {
            get { return m_parameterAddress; }
            set { m_parameterAddress = value; }
        }

        /// <summary>
        /// Gets sampling interval in milliseconds.
        /// </summary>
        /// <value>The sampling interval in milliseconds.</value>
        [Browsable(false)]
        public virtual double SamplingInterval
        {
            get
            {
                // This is the average spacing between samples, from the first X to the last X.
                // Example: 11 points spanning 0 to 100 give 10. Fewer than two points give 0.
                return Data.Count < 2
                    ? 0
                    : Math.Abs(Data.Last().X - Data.First().X)/(Data.Count - 1);
            }
        }

        /// <summary>
        /// Gets or sets the scale of vertical size.
        /// </summary>
        /// <value>The scale.</value>
        [ColumnWidth(50)]
        [DefaultValue(DefaultScaleValue)]
        [DynamicProperty]
        [LocalizedDisplayName("DS.Plot.DataItem.Scale")]
        [ProtoMember(Tags.Scale, IsRequired = true)]
        public double Scale
        {
            get { return _scale; }
            set
            {
                // As with Offset, a new scale is not applied to points already drawn.
                if (_scale == value)
                {
                    return;
                }

                _scale = value;
                OnScaleChagned(EventArgs.Empty);
                OnPropertyChanged("Scale");
            }
        }

        /// <summary>
        /// Gets the actual <see cref="System.Windows.Forms.DataVisualization.Charting.Series"/> object which is used and contains points.
        /// </summary>
        [Browsable(false)]
        public Series Series
        {
            get { return _series; }
            private set { _series = value; }
        }

        /// <summary>
        /// Gets the first X coordinate value of added data.
        /// </summary>
        /// <value>To put it in other words, it is the time when first data has been sent for this signal.</value>
        [Browsable(false)]
        public double StartingPoint
        {
            get { return Data.Count > 0 ? Data.First().X : 0; }
        }

        /// <summary>
        /// Gets the translated DisplayName property.
        /// </summary>
        [LocalizedDisplayName("DS.Plot.DataItem.DisplayName")]
        [ReadOnly(true)]
        public string TranslatedDisplayName
        {
            get
            {
                // The name is fetched lazily, once, and then cached until it is reset to null.
                if (_translatedDisplayName == null)
                {
                    _translatedDisplayName = FetchTranslatedDisplayName();
                }

                return _translatedDisplayName;
            }           
        }

        /// <summary>
        /// Gets a value indicating whether this instance has change that needs to be visualized.
        /// </summary>
        /// <value><c>true</c> if changed; otherwise, <c>false</c>.</value>
        [ProtoMember(Tags.Changed)]
        protected bool Changed { get; set; }

        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
        [ProtoMember(Tags.Color, DataFormat = DataFormat.FixedSize)]
        [Browsable(false)]
        private int ColorArgb
        {
            // The colour is serialized as a fixed-size ARGB integer, and deserializing it goes
            // through Color so the series colour is set as well.
            get { return Color.ToArgb(); }
            set { Color = Color.FromArgb(value); }
        }

        #endregion Properties

        #region Instance

        /// <summary>
        /// Used to remove bit mask and get the real value after that.
        /// </summary>
        /// <param name="value">Original float value of full value.</param>
        /// <param name="bit"><para>Bit that is used to convert the value.</para>
        /// <para>If it is -1, the mask won't be applied. Value will be returned.</para></param>
        /// <returns></returns>
        public static double GetValueByBit(double value, int bit)
        {
            if (double.IsNaN(value))
            {
                return value;
            }

            // Any bit of -1 or lower means no masking, and the raw value passes through unchanged.
            if (bit <= -1)
            {
                return value;
            }

            // Convert.ToInt32 rounds to the nearest integer with ties to even, and it throws
            // OverflowException for values outside the Int32 range.
            int intVal = Convert.ToInt32(value);
            int result = ApplyBitMask(intVal, bit);
            return result;
        }

        /// <summary>
        /// Applies the scale and offset.
        /// </summary>
        public void ApplyScaleAndOffset()
        {
            Curve curveData = Data;
            double scale = Scale;
            double offset = Offset;
            Series series = Series;
            // The lock is static, so every DataItem shares it and flushes or redraws of different
            // signals run one at a time.
            lock (_lock)
            {
                // Suspending updates around the clear and refill keeps the chart from redrawing
                // once per point.
                series.Points.SuspendUpdates();
                series.Points.ClearFast();
                // The displayed range is reset to zero before redrawing, so zero is always inside
                // the tracked range. An all-positive signal still reports a minimum of 0.
                MinDisplayedY = 0;
                MaxDisplayedY = 0;
                UpdateData(series, curveData, scale, offset);
                series.Points.ResumeUpdates();
            }
        }

        /// <summary>
        /// Clears X and Y data.
        /// </summary>
        public void Clear()
        {
            // Dropping the cached name makes the next read of TranslatedDisplayName fetch it
            // again.
            _translatedDisplayName = null;
            Data.Clear();
            // This clears m_data, which is a separate curve from the one Data returns.
            ClearCurvePoints();
            CurrentIndex = -1;
            _current = 0;
            MaxDisplayedY = 0;
            MinDisplayedY = 0;
            Series.Points.SuspendUpdates();
            Series.Points.ClearFast();
            Series.Points.ResumeUpdates();
        }

        /// <summary>
        /// Default method that takes itself name from Tag property and looks for matching translation.
        /// Also matching langauge is considered.
        /// </summary>
        /// <returns>System.String.</returns>
        public string FetchSignalTranslationPropertyName(string addr, int bit)
        {
            ParameterAddress pAddr;
            // An address string that does not parse falls back to this item's own ParameterAddress
            // and Bit, and the addr and bit arguments are ignored.
            if (ParameterAddress.TryParse(addr, out pAddr))
            {
                // The bit suffix is added only for bit 0 or higher. Example: bit 3 gives a "##b3"
                // ending after the parameter identifier.
                var bitAddrText = bit < 0 ? String.Empty : String.Format("##b{0}", bit);
                return String.Format("p{0}{1}", pAddr.IdentifierForm, bitAddrText);
            }          

            //fallback to safe one
            return FetchSignalTranslationPropertyNameSafe(ParameterAddress, Bit);
        }

        /// <summary>
        /// Fetches the safe signal translation property name.
        /// Not to be used by Wizard Engine.
        /// </summary>
        /// <param name="addr">The address.</param>
        /// <param name="bit">The bit.</param>
        /// <returns>String for signal translation property.</returns>
        public string FetchSignalTranslationPropertyNameSafe(ParameterAddress addr, int bit)
        {
            var bitAddrText = bit < 0 ? String.Empty : String.Format("##b{0}", bit);
            return String.Format("p{0}{1}", addr.IdentifierForm, bitAddrText);
        }

        public void FillDriveLanguageTranslations(
            DRAVEVIO.WizardEngine.Api.IDriveLanguageTranslationsProvider driveLanguageTranslationsProvider)
        {
            DriveLanguageTranslationsProvider = driveLanguageTranslationsProvider;
        }

        /// <summary>
        /// Writes data to <see cref="System.Windows.Forms.DataVisualization.Charting.Series"/>.
        /// Data are buffered since charting library has a bug in rendering 
        /// and therefore this is not a very efficient way to show chart in the UI. 
        /// Instead, it is possible to set some buffer size. For example, 1000 in configuration 
        /// means that 1000 items are let in buffer and the rest is saved to be displayed during next 
        /// call of this method. This is not a very nice way to go because we can work with the memory time-wise,
        /// but it is required thing because of the bug in the chart component.
        /// </summary>
        public virtual void Flush()
        {
            lock (_lock)
            {
                Series.Points.SuspendUpdates();

                CurvePoint[] restToWrite;
                int counter = 0;
                if (BufferSize > 0)
                {
                    int count = NewData.Count() - BufferSize;
                    // When more new points arrive than the buffer holds, only the newest
                    // BufferSize are kept. Example: 1500 new points with BufferSize 1000 skips the
                    // first 500 and writes the last 1000.
                    restToWrite = count > 0 ? NewData.Skip(count).ToArray() : NewData;
                    // Counter is how many old points must be dropped so stored data plus the new
                    // points fit the buffer. Example: 800 stored, 300 new, BufferSize 1000 gives
                    // 100 to remove from the front. Zero or negative means nothing is removed.
                    counter = Data.Count() + restToWrite.Count() - BufferSize;
                }
                else
                {
                    // With BufferSize zero or negative there is no limit, and all new points are
                    // appended without trimming.
                    restToWrite = NewData;
                }

                // Data and the series points are trimmed by the same count from the front, so the
                // two lists stay aligned one to one only while every stored point was also added
                // to the series.
                if (counter > 0)
                {
                    Data.RemoveRange(0, counter);
                    for (int c = 0; c < counter; c++)
                    {
                        // Removing index 0 repeatedly shifts the list each time, so trimming costs
                        // grow with both the count removed and the series length.
                        Series.Points.RemoveAt(0);
                    }
                }

                Data.AddRange(restToWrite);

                // Only the newly written points are scaled and added; earlier points keep the
                // scale and offset they were drawn with until ApplyScaleAndOffset redraws
                // everything.
                UpdateData(Series, restToWrite, Scale, Offset);
                // LastOrDefault on an empty curve yields a default point, so Current becomes that
                // point's Y rather than staying NaN.
                Current = Data.LastOrDefault().Y;
                Changed = false;
                Series.Points.ResumeUpdates();
            }
        }

        /// <summary>
        /// Gets the formatted current value of data item.
        /// </summary>
        /// <returns>System.String.</returns>
        public string GetFormattedCurrentValue()
        {
            return GetValueByBit(Current, Bit).ToString(DisplayFormat);
        }

        public abstract CurvePoint[] NewData { get; }

        /// <summary>
        /// Called when configpkg language changed.
        /// </summary>
        /// <param name="configpkgLanguageEnum"></param>
        public virtual void OnConfigpkgLanguageChanged(int configpkgLanguageEnum)
        {
            if (CurrentConfigpkgLanguageEnum == configpkgLanguageEnum)
            {
                return;
            }

            // The cached translated name is not reset here, unlike on a drive language change, so
            // TranslatedDisplayName keeps its old value until ResetTranslatedDisplayName or Clear
            // is called.
            _currentConfigpkgLanguageEnum = configpkgLanguageEnum;
            OnPropertyChanged("DisplayName");
        }

        /// <summary>
        /// Called when chart language changed.
        /// </summary>
        /// <param name="driveLanguageEnum"></param>
        public virtual void OnDriveLanguageChanged(int driveLanguageEnum)
        {
            if (CurrentDriveLanguageEnum == driveLanguageEnum)
            {
                return;
            }

            _currentDriveLanguageEnum = driveLanguageEnum;
            // The cache is dropped so the next read of TranslatedDisplayName uses the new drive
            // language.
            _translatedDisplayName = null;
            OnPropertyChanged("DisplayName");
        }

        public abstract object Clone();

        public abstract string FetchDriveLanguageSignalTranslation();

        public abstract string FetchSignalTranslationPropertyName();

        public abstract string FetchTranslatedDisplayName();

        /// <summary>
        /// Resets the cached translated display name.
        /// </summary>
        public void ResetTranslatedDisplayName()
        {
            _translatedDisplayName = null;
        }

        public void RefreshTranslatedTexts()
        {
            OnPropertyChanged("DisplayName");
        }

        public abstract bool IfTranslationIdMatch(string translationId);

        /// <summary>
        /// Clears curve points if any.
        /// </summary>
        protected void ClearCurvePoints()
        {
            m_data.Clear();
        }

        /// <summary>
        /// Fetches the translated text.
        /// </summary>
        protected virtual string FetchTranslatedText(string englishText, string driveLanguageText, string propertyName)
        {      

            // Language 1 is treated as English. For any other configpkg language, a non-blank
            // configpkg translation matching both the id and the language takes priority.
            if (CurrentConfigpkgLanguageEnum != 1)
            {
                var configpkgText = ConfigpkgTranslations.Where(q =>
                    String.Equals(q.TranslationId, propertyName) &&
                    q.LanguageEnum == CurrentConfigpkgLanguageEnum).Select(q => q.Value).FirstOrDefault();
                if (!String.IsNullOrWhiteSpace(configpkgText))
                {
                    return configpkgText;
                }
            }

             // Otherwise the drive-language text is used only when the drive language is not 1 and
             // that text is not blank. In every other case the English text is returned.
             return CurrentDriveLanguageEnum == 1 || String.IsNullOrWhiteSpace(driveLanguageText) ? englishText : driveLanguageText;
        }

        /// <summary>
        /// Triggers the <see cref="OffsetChanged"/> event.
        /// </summary>
        protected virtual void OnOffsetChanged(EventArgs e)
        {
            OffsetChanged.Raise(this, e);
        }

        protected void OnPropertyChanged(string name)
        {
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Triggers the <see cref="ScaleChanged"/> event.
        /// </summary>
        protected virtual void OnScaleChagned(EventArgs e)
        {
            ScaleChanged.Raise(this, e);
        }

        #endregion Instance

        #region Class

        /// <summary>
        /// Applies bit mask to the provided value.
        /// </summary>
        /// <param name="value"><para>Real sent value.</para></param>
        /// <param name="bit"><para>Bit to be used to filter the value.</para></param>
        /// <returns>System.Int32.</returns>
        private static int ApplyBitMask(int value, int bit)
        {
            const int boolOneValue = 1;
            // Shifts the chosen bit down to position 0 and keeps only it, so the result is always
            // 0 or 1. Example: value 6 with bit 2 gives 1, and with bit 0 gives 0.
            return (value >> bit) & boolOneValue;
        }

        #endregion Class

        #region Internals

        private void UpdateData(Series series, IEnumerable<CurvePoint> points, double scale, double offset)
        {
            if (points == null)
            {
                return;
            }

            foreach (var curvePoint in points)
            {
                // Points without a time are skipped, since a chart point needs a usable X value.
                if (double.IsNaN(curvePoint.X))
                    continue;

                var x1 = curvePoint.X;
                var dYValue = GetValueByBit(curvePoint.Y, Bit);
                // Masked value times scale plus offset. Example: raw 6 with Bit 1 masks to 1, then
                // scale 2 and offset 10 give 12.
                double y = (dYValue)*scale + offset;
                // A NaN Y is drawn at 0 instead of leaving a gap.
                if (double.IsNaN(y))
                {
                    y = 0;
                }
                // The value is clamped to the plot limits before it is added, so the recorded
                // minimum and maximum are the clamped values, not the raw ones.
                y = ChartExtensions.TrimValueToPlotLimits(y);
                series.Points.AddXY(x1, y);

                // Comparing against the backing fields keeps the running extremes across calls;
                // they only widen until Clear or ApplyScaleAndOffset resets them.
                if (y > _maxDisplayedY)
                {
                    MaxDisplayedY = y;
                }

                if (y < _minDisplayedY)
                {
                    MinDisplayedY = y;
                }
            }
        }

        /// <summary>
        /// Triggers the <see cref="EnabledChanged"/> event.
        /// </summary>
        private void OnEnabledChanged()
        {
            EnabledChanged.Raise(this, EventArgs.Empty);
        }

        #endregion Internals
    }
}

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.WizardEngine.Api.Configuration;

namespace DRAVEVIO.DriveStartup.Controls.Api.Views.ActualParameters
{
    /// <summary>
    /// Base for all Actual parameters item
    /// </summary>
    public abstract class BaseParameterItem : IComparable<BaseParameterItem>, INotifyPropertyChanged
    {
        /// <summary>
        /// Manages all loggers used for controls
        /// </summary>
        protected readonly IDSLoggerManager m_loggerManager;

        #region		Data Bindings

        /// <summary>
        /// {csharp} NotExist {get;set;}
        /// {long} Does parameter exist in target device?
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public bool NotExist
        {
            get
            {
                return m_notExist;
            }
            set
            {
                // UpdateStatus only runs on a real change, so repeated sets with the same value do
                // not rebuild the icons.
                if ( m_notExist != value )
                {
                    m_notExist = value;
                    UpdateStatus();
                }
            }
        }

        private bool m_notExist = false;

        /// <summary>
        /// {csharp} DriveValue {get; set;}
        /// {long} Value from target device
        /// </summary>
        [Browsable( false )]
        public FormattedValue DriveValue
        {
            get
            {
                return m_driveValue;
            }
            set
            {
                m_driveValue = value;
                // Every set rebuilds the status icons, even when the same value is assigned again.
                UpdateStatus();
            }
        }

        private FormattedValue m_driveValue;

        /// <summary>
        /// {csharp}ProjectItem {get; set;}
        /// {long} Value from project file
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public ConfigurationItem ProjectItem
        {
            get
            {
                return m_projectItem;
            }
            set
            {
                m_projectItem = value;
                // The status depends on the project value too, so a new project item rebuilds the
                // icons.
                UpdateStatus();
            }
        }

        /// <summary>
        /// {csharp} ProjectValue {get;}
        /// {long} String version of project file value.
        /// </summary>
        [Browsable( false )]
        [AttachToFile( false )]
        public string ProjectValue
        {
            get
            {
                // Null when no project item is attached.
                if ( m_projectItem != null )
                {
                    return m_projectItem.Value;
                }
                else
                {
                    return null;
                }
            }
        }



        private ConfigurationItem m_projectItem;

        /// <summary>
        /// {csharp} DisplayFormat {get; set;}
        /// {long} Display format. Hex or Default
        /// </summary>
        [LocalizedDisplayName( "Global.DisplayFormat" )]
        [AttachToFile( false )]
        [Browsable( false )]
        public DisplayFormat DisplayFormat
        {
            get
            {
                return m_displayFormat;
            }
            set
            {
                // Setting the format does not raise PropertyChanged; views must refresh
                // DisplayValue themselves.
                m_displayFormat = value;
            }
        }

        private DisplayFormat m_displayFormat;

        /// <summary>
        /// Parameters enum values if any.
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public EnumValue[] EnumValues { get; private set; }

        /// <summary>
        /// Is target in Online mode
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public bool IsOnline
		{
			get { return isOnline; }
			set{ isOnline = value; }
		}

        private bool isOnline;

        /// <summary>
        /// {csharp} IsReadOnly {get; private} 
        /// {long} Parameter read only?
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public bool IsReadOnly { get; private set; }

        /// <summary>
        /// Is parameter pinned.
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public bool IsPinned { get; set; } = false;

        /// <summary>
        /// {csharp} Board {get; set;}
        /// {long} Board identification, i.e. CCP, EXT1 etc
        /// </summary>
        [LocalizedDisplayName( "Global.Board" )]
        public string Board { get; set; }


        /// <summary>
        /// Device address.
        /// </summary>
        [LocalizedDisplayName( "Global.Address" )]
        [AttachToFile( false )]
        [Browsable( false )]
        public ParameterAddress Address { get; private set; }

        /// <summary>
        /// Parameters address as string. i.e 1.1 which is group.index
        /// </summary>
        [LocalizedDisplayName( "Global.Parameter" )]
        public string Parameter { get; protected set; }

        /// <summary>
        /// Combined the target and the project values
        /// </summary>
        [LocalizedDisplayName( "Global.Value" )]
        [AttachToFile( false )]
        public string DisplayValue
        {
            get
            {
                // Empty text when there is no drive value yet; both Value and RawValue are checked
                // because Default format prints Value while other formats print RawValue.
                if ( DriveValue == null || DriveValue.Value == null || DriveValue.RawValue == null )
                {
                    return string.Empty;
                }
                try
                {
                    if ( EnumValues != null )
                    {
                        // The drive value is matched against each enum choice; the first match is
                        // shown by its enum text, otherwise the plain value is shown. Enum items
                        // always use Value, never RawValue, whatever the format.
                        EnumValue enumValue = EnumValues.FirstOrDefault( ( d ) => ValueUtils.CompareValues( d.Value, DriveValue.Value, false ) );
                        if ( enumValue != null )
                            return enumValue.ToString( DisplayFormat );
                        else
                            return DriveValue.Value.ToString( DisplayFormat ); ;
                    }
                    else if ( DisplayFormat == Common.DisplayFormat.Default )
                    {
                        return DriveValue.Value.ToString( DisplayFormat );
                    }
                    else
                    {
                        // Non-default formats such as Hex print RawValue rather than the converted
                        // Value.
                        return DriveValue.RawValue.ToString( DisplayFormat );
                    }
                }
                catch ( OverflowException ex )
                {
                    // An overflow while formatting switches this item back to Default format for
                    // good, so the message box shows once, not on every later read of
                    // DisplayValue.
                    m_loggerManager.LogError( ex );
                    DisplayFormat = Common.DisplayFormat.Default;
                    MessageBox.Show( Translator.Translate( ResourceIds.InternalError ), Translator.Translate( ResourceIds.SupportFilesCreatedMessageHeader ) );
                    // Falls back to Value in Default format; this line can throw again if Value
                    // itself overflows, and that exception is not caught here.
                    return DriveValue.Value.ToString( DisplayFormat );
                }
            }
        }

        /// <summary>
        /// Exception information, if any.
        /// </summary>
        [AttachToFile( false )]
        [Browsable( false )]
        public Exception ToolTip { get; set; } = null;

        /// <summary>
        /// Actual parameters status icon
        /// </summary>
        [AttachToFile( false )]
        [DisplayName( " " )]
        public Image Pin { get { return GetPingImage(); } }

        /// <summary>
        /// Actual parameters status icon
        /// </summary>
        [DisplayName( " " )]
        [AttachToFile( false )]
        public Image Status { get; protected set; } = null;

        #endregion

        /// <summary>
        /// {csharp} RawAddress {get;set;}
        /// {long} value as read from project file
        /// </summary>
        [Browsable( false )]
        public ParameterAddress RawAddress { get; set; } = null;

        #region Constructor

        /// <summary>
        /// Constructor with ParameterAddress and IDSLoggerManager
        /// </summary>
        protected BaseParameterItem( ParameterAddress address, bool readOnly, IDSLoggerManager loggerManager )
        {
            IsReadOnly = readOnly;
            Address = address;
            m_loggerManager = loggerManager;
            // Board here is the identifier from the address, not a channel name.
            Board = address.BoardIdentyfier;
            this.Parameter = address.RelativeAddress;
        }

        /// <summary>
        /// Constructor with IParameter and IDSLoggerManager.
        /// </summary>
        protected BaseParameterItem( IParameter parameter, bool readOnly, IDSLoggerManager loggerManager )
        {
            m_loggerManager = loggerManager;
            // UpdateParameter runs before IsReadOnly is set; it sets Address, Board, Parameter and
            // EnumValues from the device parameter.
            UpdateParameter( parameter );
            // Read only when the device parameter is not writeable or the caller asks for it.
            IsReadOnly = !parameter.Writeable || readOnly;
        }
        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// INotifyPropertyChanged interface
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;



        #endregion

        #region Implement abstract methods

        /// <summary>
        /// Returns informative icons for Actual Parameter View
        /// </summary>
        protected abstract Image GetPingImage();

        /// <summary>
        /// Creates status ans other informative icons for a actual parameter view
        /// </summary>
		protected abstract void UpdateStatus();

		#endregion

		#region IComparable<BaseParameterItem> Members

		/// <summary>
		/// Sorts bindning source accoring to address.
		/// </summary>
		public int CompareTo( BaseParameterItem other )
        {
            int d;
            // Order is Board first (ordinal-culture string compare, nulls sort first), then group
            // number, then index, so parameters of one board stay together in numeric order, e.g.
            // 1.2 before 1.10 before 2.1.
            d = string.Compare( Board, other.Board );
            if ( d == 0 )
            {
                // Address must be set on both items; a null Address here throws.
                d = Address.GroupNumber.CompareTo( other.Address.GroupNumber );
                if ( d == 0 )
                {
                    d = Address.Index.CompareTo( other.Address.Index );
                }
                return d;
            }
            else
            {
                return d;
            }
        }

        #endregion

        #region Helper methods

        /// <summary>
        /// Updates drive and possibly enum values.
        /// </summary>
        public void UpdateParameter( IParameter parameter )
		{
			// The address is rebuilt from the channel's board identifier plus the relative address
			// so it matches the board the parameter was read from.
			Address = ParameterAddress.Parse( parameter.Channel.ToBoardIdentifier() + parameter.Address.RelativeAddress );
			var enumParameter = parameter as IEnumParameter;
			// Board is set from the channel name after the address is parsed, so Board may differ
			// from Address.BoardIdentyfier, unlike the other constructor.
			Board = parameter.Channel.Name;
			// EnumValues is only replaced when the parameter is an enum; a later non-enum update
			// keeps the old choices.
			if ( enumParameter != null )
            {
                EnumValues = enumParameter.PossibleValues;
            }
            // Parameter holds two lines, the relative address and then the name.
            Parameter = Address.RelativeAddress + Environment.NewLine + parameter.Name;
        }

        /// <summary>
        /// Property Change event handler.
        /// </summary>
        protected void OnPropertyChanged( string name )
        {
            // Nothing is raised when no handler is attached.
            if ( PropertyChanged != null )
            {
                PropertyChanged( this, new PropertyChangedEventArgs( name ) );
            }
        }
        #endregion
	}
}

/*
 * Reads and writes a single drive parameter, chosen by a channel and a relative address, and
 * reports each outcome with an icon and a message. Editing the channel or the address starts a
 * parameter lookup in UpdateParameterAction, which fills the properties box and, for enumeration
 * parameters, shows a drop-down instead of the text box. Read queries the drive connector
 * directly. Write sends the value, pauses, re-reads it, publishes a ValueWrittenEvent and raises
 * ValueWritten. While code sets the channel and address together, the updatingSelection flag
 * suppresses the change handlers, so one lookup runs after both are set. Connection events rebuild
 * the channel list, and a language event retranslates the texts.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.Controls.Parameters;
using DRAVEVIO.DriveStartup.Controls.Properties;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DisplayFormat;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Drive;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Events;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectorAPI.DriveConnectivity;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Services.Api.Drive;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.Utils.Scheduling;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.WizardEngine.Api.Events;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    public class ReadWriteValueDialog : ScalableForm, IWizardView, IComponentTextInitialization
    {
        private readonly ApplicationLanguageChangedEvent applicationLanguageChangedEvent;
        private readonly IDriveConnectivityService driveConnector;
        private readonly IEventAggregator eventAgregator;
        private readonly IDSLoggerManager loggerManager;
        private readonly IRecentlyUsedService<IParameter> mostRecentlyUsedService;
        private readonly IParametersProvider parametersProvider;
        /// <summary>
        /// True while Address or SelectAddress set the address text and the channel together.
        /// ChannelBox_SelectedIndexChanged and AddressBox_TextChanged return early while it is set,
        /// so only the explicit UpdateParameterAction call at the end starts a lookup.
        /// </summary>
        private bool updatingSelection;
        /// <summary>
        /// Runs the lookups queued by UpdateParameterAction. Dispose disposes it and sets it to
        /// null, after which UpdateParameterAction returns without looking anything up.
        /// </summary>
        private TwoActionsScheduler scheduler;

        private IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Panel separatorPanel;
        private DRAVEVIO.DriveStartup.Forms.ComboBox ChannelBox;
        private DRAVEVIO.DriveStartup.Forms.Button WriteButton;
        private System.Windows.Forms.Label ValueLabel;
        private System.Windows.Forms.Label AddressLabel;
        private DRAVEVIO.DriveStartup.Forms.Button ReadButton;
        private DRAVEVIO.DriveStartup.Forms.Label nameLabel;
        private DRAVEVIO.DriveStartup.Forms.PictureBox pictureBox;
        private DRAVEVIO.DriveStartup.Forms.ComboBox DataTypeBox;
        private ParameterPropertiesBox propertiesBox;
        private DRAVEVIO.DriveStartup.Forms.ComboBox AddressBox;
        private System.Windows.Forms.Panel buttonPanel;
        private System.Windows.Forms.Panel mainPanel;
        private DRAVEVIO.DriveStartup.Forms.TextBox ValueBox;
        private System.Windows.Forms.Label ChannelLabel;

        public ReadWriteValueDialog(IDriveConnectivityService driveConnector, IEventAggregator eventAgregator, IRecentlyUsedService<IParameter> mostRecentlyUsedService, IParametersProvider parametersProvider, ApplicationLanguageChangedEvent applicationLanguageChangedEvent, IDSLoggerManager loggerManager)
        {
            // The scheduler exists before InitializeComponent, so any change event raised while
            // the controls are built finds it.
            scheduler = new TwoActionsScheduler();
            this.loggerManager = loggerManager;
            this.applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            InitializeComponent();

            InitializeComponentText();
            SubscribeEvents(eventAgregator);
            // The final true asks Prism to keep a strong reference to this handler, so the
            // subscription is not dropped while the dialog is alive.
            applicationLanguageChangedEvent.Subscribe(OnApplicationLanguageChanged, ThreadOption.UIThread, true);

            // By default Enter triggers Read, until SetWriteButtonAsDefault makes Write the accept
            // button.
            AcceptButton = ReadButton;
            this.driveConnector = driveConnector;
            this.eventAgregator = eventAgregator;
            this.mostRecentlyUsedService = mostRecentlyUsedService;
            this.parametersProvider = parametersProvider;
            IsPasswordAddress = false;

            // driveConnector and mostRecentlyUsedService are stored just above, and these fills
            // use both. Selecting the first channel here raises ChannelBox_SelectedIndexChanged,
            // but the empty address text doesn't parse, so that lookup stops early.
            FillChannelBox();
            InitializeAddressBox();
        }

        public virtual event EventHandler ValueWritten;

        public virtual ParameterAddress Address
        {
            set
            {
                // If no channel matches a non-empty board identifier, the setter returns before
                // UpdateParameterAction. The address text is then changed, but the previous
                // channel and parameter details stay.
                updatingSelection = true;
                AddressBox.Text = value.RelativeAddress;

                if (string.IsNullOrEmpty(value.BoardIdentyfier))
                {
                    // An empty board identifier always selects the first channel.
                    ChannelBox.SelectedIndex = 0;
                }
                else
                {
                    var item = ChannelBox.Items.OfType<ChannelComboBoxItem>().FirstOrDefault(x => x.ChannelInfo.ToBoardIdentifier() == value.BoardIdentyfier);

                    if (item == null)
                    {
                        updatingSelection = false;
                        return;
                    }

                    ChannelBox.SelectedItem = item;
                }

                updatingSelection = false;
                UpdateParameterAction();
            }
        }

        public virtual Control Control => this;

        /// <summary>
        /// Decides whether the Value setter masks ValueBox. It is taken from Accepts before each
        /// Value assignment and cleared on read failures.
        /// </summary>
        public virtual bool IsPasswordAddress { get; set; }

        public virtual string Value
        {
            // With the drop-down shown, a selected EnumValue gives its Value, and in DropDown
            // style any typed text is returned. In DropDownList style with no selection, the
            // result falls through to ValueBox.Text.
            get
            {
                if (DataTypeBox.Visible)
                {
                    if (DataTypeBox.SelectedIndex > -1)
                    {
                        return ((EnumValue)DataTypeBox.SelectedItem).Value;
                    }

                    if (DataTypeBox.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        return DataTypeBox.Text;
                    }
                }

                return ValueBox.Text;
            }
            // In the text box the value is written as is and masking is applied. In the drop-down
            // it is matched against EnumValue.Value. For example, "3" against possible values "1"
            // and "2" is typed into a DropDown box, but in a DropDownList box it clears the
            // selection and shows msg_Value_Not_In_List.
            private set
            {
                if (!DataTypeBox.Visible)
                {
                    ValueBox.Text = value;
                    ValueBox.UseSystemPasswordChar = IsPasswordAddress;
                    return;
                }

                EnumValue enumValue = DataTypeBox.Items.OfType<EnumValue>().FirstOrDefault(x => x.Value == value);

                if (enumValue != null)
                {
                    DataTypeBox.SelectedItem = enumValue;

                    // Selecting the item can leave the editable text empty; the item's ToString is
                    // shown then.
                    if (string.IsNullOrEmpty(DataTypeBox.Text) && DataTypeBox.DropDownStyle == ComboBoxStyle.DropDown)
                    {
                        DataTypeBox.Text = enumValue.ToString();
                    }

                    return;
                }

                if (DataTypeBox.DropDownStyle == ComboBoxStyle.DropDown)
                {
                    DataTypeBox.Text = value;
                    return;
                }

                DataTypeBox.SelectedIndex = -1;
                SetErrorIcon(string.Format(Translator.Translate("msg_Value_Not_In_List"), value));
            }
        }

        protected virtual EnumValue[] EnumValues { get; set; }
        protected virtual string ValueMeaning { get; set; }

        /// <summary>
        /// Whether the last lookup or read allows writing. WriteEnabled is copied from it after
        /// each change, and OnShown also requires a connection.
        /// </summary>
        private bool CanWrite { get; set; }

        /// <summary>
        /// The last value from a read or a lookup. WriteValue copies its DataItem and DisplayUnit
        /// into the value it sends, and UpdateValueBoxStyle reads its display format.
        /// </summary>
        private FormattedValue CurrentValue { get; set; }

        /// <summary>
        /// Backed by the Write button's Enabled state, so the Enter check in ValueBox_KeyDown
        /// follows the button.
        /// </summary>
        private bool WriteEnabled
        {
            get { return WriteButton.Enabled; }
            set { WriteButton.Enabled = value; }
        }

        /// <summary>
        /// Set by each completed lookup. LoadParameter only fills it while it is still null.
        /// </summary>
        private IParameter CurrentParameter { get; set; }

        public virtual void InitializeComponentText()
        {
            // OnApplicationLanguageChanged calls this whenever the language event is published, so
            // a disposed form is skipped.
            if (IsDisposed)
            {
                return;
            }

            Text = Translator.Translate("item_read_write");
            ReadButton.Text = Translator.Translate("itm_Read");
            WriteButton.Text = Translator.Translate("itm_Write");
            ChannelLabel.Text = Translator.Translate("itm_Channel");
            AddressLabel.Text = Translator.Translate("itm_Address");
            ValueLabel.Text = Translator.Translate("itm_Value");
        }

        /// <summary>
        /// Clears the value and selects the address of the newly selected parameter.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void OnParameterSelectionChanged(object sender, ReadWriteEventArgs e)
        {
            ValueBox.Text = string.Empty;
            ClearErrorIcon();
            // SelectAddress returns on a null address, so the value and status are still cleared
            // in that case.
            SelectAddress(e.OpcAddress);
        }

        /// <summary>
        /// Publishes the ValueWrittenEvent
        /// </summary>
        /// <param name="e"></param>
        public virtual void OnValueWritten(ReadWriteEventArgs e)
        {
            // WriteValue calls this after its re-read, whether or not the write succeeded.
            eventAgregator.GetEvent<ValueWrittenEvent>().Publish(e);
        }

        public virtual void SetWriteButtonAsDefault()
        {
            AcceptButton = WriteButton;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The scheduler is disposed whatever disposing is. It is nulled so that
            // UpdateParameterAction stops queuing lookups.
            if (scheduler != null)
            {
                scheduler.Dispose();
                scheduler = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnShown(EventArgs e)
        {
            // Each showing resets the value and status and picks the first channel if none is
            // selected. If an address is already typed, it is read at once.
            ValueBox.Text = string.Empty;
            ClearErrorIcon();
            ReadButton.Enabled = driveConnector.IsConnectedToDevice;

            if (ChannelBox.SelectedIndex == -1 && ChannelBox.Items.Count > 0)
            {
                ChannelBox.SelectedIndex = 0;
            }

            if (!string.IsNullOrEmpty(AddressBox.Text))
            {
                ReadValue();
            }

            // This runs after ReadValue has set CanWrite, so Write is enabled only with a
            // connection and a successful read or lookup.
            WriteEnabled = driveConnector.IsConnectedToDevice && CanWrite;
        }

        private static string GetValueMeaning(IParameter parameter, FormattedValue currentValue)
        {
            // Prefers an enumeration meaning, then the parameter's own value with its unit, then
            // the formatted value. For example, an enum parameter whose possible value "2" has
            // meaning "Ramp", with current value "2", gives "Ramp". A non-enum parameter with
            // Value "50" and Unit "Hz" gives "50 Hz".
            if (parameter == null && currentValue == null)
            {
                return string.Empty;
            }

            if (parameter == null)
            {
                return currentValue.Value;
            }

            if (parameter is IEnumParameter enumParameter && enumParameter.PossibleValues != null)
            {
                EnumValue enumValue = enumParameter.PossibleValues.FirstOrDefault(ev => ValueUtils.CompareValues(ev.Value, currentValue.Value, false));

                if (enumValue != null)
                {
                    return enumValue.Meaning;
                }
            }

            if (!string.IsNullOrEmpty(parameter.Value) && !string.IsNullOrEmpty(parameter.Unit))
            {
                return string.Format("{0} {1}", parameter.Value, parameter.Unit);
            }

            return currentValue != null ? currentValue.Value : string.Empty;
        }

        private void NotifyParameterUsed(IParameter parameter)
        {
            mostRecentlyUsedService.NofifyItemUsed(parameter);
        }

        private void ChannelBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Programmatic channel changes are skipped here; a user's change clears the status and
            // starts a new lookup.
            if (updatingSelection)
            {
                return;
            }

            ClearErrorIcon();
            UpdateParameterAction();
        }

        private void UpdateValueBoxStyle()
        {
            // Bool, Enumeration and MultiSelect display formats get the editable DropDown style,
            // so a value outside the list can be typed. Every other format, or no CurrentValue,
            // gets DropDownList. A hidden drop-down is left untouched.
            ComboBoxStyle style = ComboBoxStyle.DropDownList;

            if (!DataTypeBox.Visible)
            {
                return;
            }

            if (CurrentValue != null && CurrentValue.DisplayUnit != null)
            {
                DisplayFormatEnum displayFormat = CurrentValue.DisplayUnit.DisplayFormat;

                if (displayFormat == DisplayFormatEnum.Bool
                    || displayFormat == DisplayFormatEnum.Enumeration
                    || displayFormat == DisplayFormatEnum.MultiSelect)
                {
                    style = ComboBoxStyle.DropDown;
                }
            }

            if (DataTypeBox.DropDownStyle != style)
            {
                DataTypeBox.DropDownStyle = style;
            }

            // The text is always cleared, so callers assign Value after calling this.
            DataTypeBox.Text = "";
        }

        private bool Accepts(FormattedValue fv)
        {
            // True only for a value whose display unit uses the Password format. The result feeds
            // IsPasswordAddress, which masks ValueBox.
            if (fv == null || fv.DisplayUnit == null) return false;
            return fv.DisplayUnit.DisplayFormat == DisplayFormatEnum.Password;
        }

        private void UpdateParameterAction()
        {
            if (parametersProvider == null)
            {
                return;
            }

            // The lookup itself is the scheduler's first action. The continuation acts only when
            // that task ran to completion, and it moves the control updates onto the GUI thread
            // through InvokeOnGui.
            ParameterAddress address = GetParameterAddress();

            // An unparsable address or a disposed dialog ends here, leaving the previous parameter
            // details on screen.
            if (address == null || scheduler == null)
            {
                return;
            }

            scheduler.Invoke<IParameter>(c => parametersProvider.GetParameter(address),
            t =>
            {
                if (t.Status == TaskStatus.RanToCompletion)
                {
                    this.InvokeOnGui(() =>
                    {
                        CurrentParameter = t.Result;
                        propertiesBox.Parameter = t.Result;

                        // When no parameter matches, writing is disabled, but CurrentValue and the
                        // drop-down keep their previous state.
                        if (t.Result == null)
                        {
                            CanWrite = false;
                        }
                        else
                        {
                            CurrentValue = t.Result.FormattedValue;
                            IsPasswordAddress = Accepts(CurrentValue);

                            // An enumeration parameter shows the drop-down filled with its
                            // possible values; any other parameter hides it, so Value uses the
                            // text box.
                            if (t.Result is IEnumParameter enumParameter)
                            {
                                DataTypeBox.Visible = true;
                                DataTypeBox.Items.Clear();
                                DataTypeBox.Items.AddRange(enumParameter.PossibleValues);
                                UpdateValueBoxStyle();
                            }
                            else
                            {
                                DataTypeBox.Visible = false;
                            }

                            // UpdateValueBoxStyle has just cleared the drop-down text, so the
                            // value is set after it.
                            Value = CurrentValue.Value;
                            // A parameter without a value cannot be written.
                            CanWrite = t.Result.Value != null;
                        }

                        WriteEnabled = CanWrite;
                    });
                }
            });
        }

        private OpcAddress GetOpcAddress()
        {
            // The address text is parsed again and converted for the selected channel. Unparsable
            // text gives null.
            IChannelInfo channel = (ChannelBox.SelectedItem as ChannelComboBoxItem).ChannelInfo;

            if (!ParameterAddress.TryParse(AddressBox.Text, out ParameterAddress address))
            {
                return null;
            }

            return address.ToOpcParameterFormat(channel);
        }

        private ParameterAddress GetParameterAddress()
        {
            // Returns null when no channel is selected, the channel has no info, or the text
            // doesn't parse; callers treat null as nothing to do. Otherwise the address carries
            // both the board identifier and the OPC form for the channel.
            var item = ChannelBox.SelectedItem as ChannelComboBoxItem;

            if (item == null)
            {
                return null;
            }

            IChannelInfo channel = item.ChannelInfo;

            if (channel == null)
            {
                return null;
            }

            if (!ParameterAddress.TryParse(AddressBox.Text, out ParameterAddress address))
            {
                return null;
            }

            address.BoardIdentyfier = channel.ToBoardIdentifier();
            address.BoardIdentyfierOPC = GetOpcAddress();

            return address;
        }

        private IChannelInfo GetSelectedChannel()
        {
            var item = ChannelBox.SelectedItem as ChannelComboBoxItem;

            if (item != null)
            {
                return item.ChannelInfo;
            }

            return null;
        }

        private void LoadParameter(ParameterAddress address)
        {
            // Runs after a successful read or write. If the provider knows no parameter for the
            // address, nothing is recorded.
            IParameter parameter = parametersProvider.GetParameter(address);

            if (parameter == null)
            {
                return;
            }

            if (CurrentParameter == null)
            {
                CurrentParameter = parameter;
            }

            // The recently used service is told about CurrentParameter, which can differ from the
            // parameter just looked up. The address list then gains any new recently used
            // addresses.
            NotifyParameterUsed(CurrentParameter);
            FillAddressBox();
        }

        private void OnConnectionChanged(ConnectionStatus status)
        {
            // Connecting and disconnecting both rebuild the channel list, keeping the selected
            // channel when it still exists.
            FillChannelBox();
        }

        private void RaiseValueWritten(EventArgs e)
        {
            ValueWritten?.Invoke(this, e);
        }

        private void InitializeAddressBox()
        {
            FillAddressBox();
        }

        private void ReadButton_Click(object sender, EventArgs e)
        {
            ReadValue();
        }

        private void ReadValue()
        {
            // Without a connection nothing is read and the status is left as it was.
            if (driveConnector == null || !driveConnector.IsConnectedToDevice)
            {
                return;
            }

            IChannelInfo channel = GetSelectedChannel();
            ClearErrorIcon();

            try
            {
                ParameterAddress address = GetParameterAddress();

                if (address == null)
                {
                    return;
                }

                // Every failure path below disables Write and clears the value. A lost connection
                // shows an error naming the channel type. A failed or null read shows an error
                // with the address. A response without a raw value shows a warning.
                OpcAddress opcAddress = address.ToOpcParameterFormat(channel);
                FormattedValue formattedValue = null;

                try
                {
                    formattedValue = driveConnector.Read(opcAddress);
                }
                catch (ConnectionLostException ex)
                {
                    loggerManager.LogInformation(string.Format("[QueryParameter] Connection lost while reading address {0}", opcAddress));
                    SetErrorIcon(string.Format(Translator.Translate("msg_Connection_Lost_Disconnect"), ex.ChannelType));
                    CanWrite = false;
                    IsPasswordAddress = false;
                    Value = string.Empty;
                    WriteEnabled = CanWrite;
                    return;
                }
                catch
                {
                    formattedValue = null;
                }

                if (formattedValue == null)
                {
                    CanWrite = false;
                    IsPasswordAddress = false;
                    Value = string.Empty;
                    WriteEnabled = CanWrite;
                    SetErrorIcon(string.Format("{0} {1}", Translator.Translate("msg_Could_Not_Read_Address"), address.ToUnifiedTwoDigitForm()));
                    loggerManager.LogError(string.Format("[QueryParameter] Address {0} not valid", address));
                    return;
                }

                if (formattedValue.RawValue == null)
                {
                    IsPasswordAddress = false;
                    CanWrite = false;
                    Value = string.Empty;
                    WriteEnabled = CanWrite;
                    SetWarningIcon(Translator.Translate("msg_Response_Null"));
                    loggerManager.LogWarning(string.Format("[QueryParameter] Response message null for address {0}", address));
                    return;
                }

                // A successful read always allows writing, even if the earlier lookup found no
                // parameter value.
                CanWrite = true;
                WriteEnabled = CanWrite;
                CurrentValue = formattedValue;
                // The style is set before the value, because UpdateValueBoxStyle clears the
                // drop-down text.
                UpdateValueBoxStyle();
                IsPasswordAddress = Accepts(formattedValue);
                Value = formattedValue.Value;
                SetSuccessIcon(string.Format("{0} {1}", address.ToUnifiedTwoDigitForm(), Translator.Translate("msg_Address_Read")));
                loggerManager.LogInformation(string.Format("[QueryParameter] Read value {1} from address {0}", address, formattedValue));
                LoadParameter(address);
            }
            catch (ChannelNotFoundException ex)
            {
                loggerManager.LogError(ex);
                SetErrorIcon(string.Format(Translator.Translate("msg_Channel_Found_Unavailable"), ex.ChannelType));
            }
            catch (Exception ex)
            {
                loggerManager.LogError(ex);
                SetErrorIcon(ex.Message);
            }
        }

        private void UpdateParameterValueAction()
        {
            // Re-reads the written address and refreshes CurrentValue, masking and the shown
            // value. The parameter lookup only supplies EnumValues and ValueMeaning. If it throws,
            // the meaning falls back to the raw value. Exceptions from the read itself reach
            // WriteValue's second try block, which shows them as an error.
            IChannelInfo channel = GetSelectedChannel();
            ParameterAddress address = GetParameterAddress();
            OpcAddress opcAddress = address.ToOpcParameterFormat(channel);
            CurrentValue = driveConnector.Read(opcAddress);
            IsPasswordAddress = Accepts(CurrentValue);

            try
            {
                IParameter param = parametersProvider.GetParameter(address);

                if (param is IEnumParameter enumParameter)
                {
                    EnumValues = enumParameter.PossibleValues;
                }

                ValueMeaning = GetValueMeaning(param, CurrentValue);
            }
            catch (Exception)
            {
                ValueMeaning = CurrentValue.Value;
            }

            UpdateValueBoxStyle();
            Value = CurrentValue.Value;
        }

        private void ClearErrorIcon()
        {
            // The status area is one icon and one message; each status setter below replaces both.
            pictureBox.Image = null;
            nameLabel.Text = string.Empty;
        }

        private void SelectAddress(OpcAddress address)
        {
            if (address == null)
            {
                return;
            }

            // Unlike the Address setter, an unknown board identifier falls back to the first
            // channel, and the lookup always runs.
            updatingSelection = true;
            AddressBox.Text = address.Address;

            var item = ChannelBox.Items.OfType<ChannelComboBoxItem>().FirstOrDefault(x => x.ChannelInfo.ToBoardIdentifier() == address.BoardIdentyfier);

            if (item != null)
            {
                ChannelBox.SelectedItem = item;
            }
            else
            {
                ChannelBox.SelectedIndex = 0;
            }

            updatingSelection = false;
            UpdateParameterAction();
        }

        private void SetErrorIcon(string message)
        {
            pictureBox.Image = Properties.Resources.FaultActive;
            nameLabel.Text = message;
        }

        private void SetSuccessIcon(string message)
        {
            pictureBox.Image = Properties.Resources.OkBig;
            nameLabel.Text = message;
        }

        private void SetWarningIcon(string message)
        {
            pictureBox.Image = Properties.Resources.WarningActive;
            nameLabel.Text = message;
        }

        private void SubscribeEvents(IEventAggregator eventAggregator)
        {
            // Connection events run on the UI thread because their handler rebuilds ChannelBox.
            // ApplicationClosing has no thread option and only saves the recently used list.
            eventAggregator.GetEvent<DeviceConnectedEvent>().Subscribe(OnConnectionChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<DeviceDisconnectedEvent>().Subscribe(OnConnectionChanged, ThreadOption.UIThread);
            eventAggregator.GetEvent<ApplicationClosingEvent>().Subscribe(ApplicationClosing);
        }

        private void FillAddressBox()
        {
            // Each recently used key is parsed as a full parameter address, and only its relative
            // part is listed. The same relative address on two boards is added once. This method
            // only adds items.
            string[] values = mostRecentlyUsedService.ItemKeys.Select(address => ParameterAddress.Parse(address).RelativeAddress).ToArray();

            for (int i = 0; i < values.Length; i++)
            {
                string value = values[i];

                if (!AddressBox.Items.Contains(value))
                {
                    AddressBox.Items.Add(value);
                }
            }
        }

        private void AddressBox_TextChanged(object sender, EventArgs e)
        {
            // Every text change, each keystroke included, clears the status and queues a lookup
            // unless the change comes from code.
            if (updatingSelection)
            {
                return;
            }

            ClearErrorIcon();
            UpdateParameterAction();
        }

        private void ValueBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter in the value box writes immediately while Write is enabled, whatever AcceptButton is.
            if (e.KeyCode == Keys.Return && WriteEnabled)
            {
                Write(this, e);
            }
        }

        private void FillChannelBox()
        {
            // The selection is remembered before the list is rebuilt, because Clear drops it. It
            // is restored by board identifier, since the items are new objects. Otherwise the
            // first channel is selected; with no channel (no drive connected) none is.
            var selectedItem = ChannelBox.SelectedItem as ChannelComboBoxItem;
            ChannelBox.Items.Clear();

            foreach (IChannelInfo channel in driveConnector.Channels)
            {
                ChannelBox.Items.Add(new ChannelComboBoxItem(channel));
            }

            int selectedIndex = 0;

            if (selectedItem != null)
            {
                string selectedChannelPrefix = selectedItem.ChannelInfo.ToBoardIdentifier();
                var item = ChannelBox.Items.Cast<ChannelComboBoxItem>().Where(q => string.Equals(selectedChannelPrefix, q.ChannelInfo.ToBoardIdentifier())).FirstOrDefault();
                selectedIndex = item != null && ChannelBox.Items.IndexOf(item) >= 0 ? ChannelBox.Items.IndexOf(item) : 0;
            }

            // Setting SelectedIndex raises ChannelBox_SelectedIndexChanged, which starts a lookup
            // for the restored channel.
            ChannelBox.SelectedIndex = ChannelBox.Items.Count > 0 ? selectedIndex : -1;
        }

        /// <summary>
        /// ValueWritten is raised after WriteValue returns, when the value was written.
        /// </summary>
        private void Write(object sender, EventArgs e)
        {
            // The Write button and Enter in ValueBox both arrive here.
            if (WriteValue())
            {
                RaiseValueWritten(e);
            }
        }

        /// <summary>
        /// Connection, channel and write failures show an error and stop. Any other exception
        /// leaves written false and continues to the re-read, ending in a warning. Returns written.
        /// </summary>
        private bool WriteValue()
        {
            IChannelInfo channel = GetSelectedChannel();
            ClearErrorIcon();
            bool written = false;
            ParameterAddress parameterAddress = null;
            OpcAddress opcAddress = null;

            try
            {
                parameterAddress = GetParameterAddress();

                if (parameterAddress == null)
                {
                    return false;
                }

                opcAddress = parameterAddress.ToOpcParameterFormat(channel);

                // Write to the device
                if (CurrentValue != null)
                {
                    var formattedValue = new FormattedValue();
                    formattedValue.DataItem = CurrentValue.DataItem;
                    formattedValue.DisplayUnit = CurrentValue.DisplayUnit;
                    formattedValue.Value = Value;
                    driveConnector.Write(opcAddress, formattedValue, true);
                }
                else
                {
                    driveConnector.WriteValue(opcAddress, Value);
                }

                written = true;
            }
            catch (ConnectionLostException ex)
            {
                loggerManager.LogError(ex);
                SetErrorIcon(string.Format(Translator.Translate("msg_Connection_Lost_Disconnect"), ex.ChannelType));
                return false;
            }
            catch (ChannelNotFoundException ex)
            {
                loggerManager.LogError(ex);
                SetErrorIcon(string.Format(Translator.Translate("msg_Channel_Found_Unavailable"), ex.ChannelType));
                return false;
            }
            catch (WriteFailedException ex)
            {
                loggerManager.LogInformation(ex.EnglishMessage);
                SetErrorIcon(ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                loggerManager.LogError(ex);
            }

            try
            {
                // The constant's name ties the one-second pause to the drive updating. It blocks
                // the calling thread, which is the UI thread when Write comes from the button or
                // Enter.
                const int TimeToWaitForDriveUpdate = 1000;
                Thread.Sleep(TimeToWaitForDriveUpdate);
                UpdateParameterValueAction();

                // Value now reflects the re-read, since UpdateParameterValueAction has just reset
                // the controls. The message and log therefore show what the drive reports, not
                // what was typed.
                if (written)
                {
                    loggerManager.LogInformation($"[Write] Written value {Value} to address {parameterAddress}");
                    SetSuccessIcon(string.Format(Translator.Translate("msg_Address_Written"), Value, parameterAddress.UnifiedForm));
                }
                else
                {
                    loggerManager.LogWarning($"[Write] Not written value {Value} to address {parameterAddress}");
                    SetWarningIcon(string.Format(Translator.Translate("msg_Value_Not_Written"), Value, parameterAddress.UnifiedForm));
                }

                // When ValueMeaning is null, the event carries Value as the meaning.
                OnValueWritten(new ReadWriteEventArgs(CurrentValue, parameterAddress, opcAddress, ValueMeaning ?? Value));
                LoadParameter(parameterAddress);
            }
            catch (Exception ex)
            {
                loggerManager.LogError(ex);
                SetErrorIcon(ex.Message);
            }

            return written;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ReadWriteValueDialog));
            this.ValueLabel = new System.Windows.Forms.Label();
            this.AddressLabel = new System.Windows.Forms.Label();
            this.AddressBox = new DRAVEVIO.DriveStartup.Forms.ComboBox();
            this.DataTypeBox = new DRAVEVIO.DriveStartup.Forms.ComboBox();
            this.pictureBox = new DRAVEVIO.DriveStartup.Forms.PictureBox();
            this.nameLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this.ReadButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.separatorPanel = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.ChannelBox = new DRAVEVIO.DriveStartup.Forms.ComboBox();
            this.WriteButton = new DRAVEVIO.DriveStartup.Forms.Button();
            this.buttonPanel = new System.Windows.Forms.Panel();
            this.mainPanel = new System.Windows.Forms.Panel();
            this.ChannelLabel = new System.Windows.Forms.Label();
            this.propertiesBox = new ParameterPropertiesBox();
            this.ValueBox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.buttonPanel.SuspendLayout();
            this.mainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ValueLabel
            // 
            this.ValueLabel.AutoSize = true;
            this.ValueLabel.Location = new Point(3, 56);
            this.ValueLabel.Name = "ValueLabel";
            this.ValueLabel.Size = new Size(43, 13);
            this.ValueLabel.TabIndex = 8;
            this.ValueLabel.Text = "Value";
            // 
            // AddressLabel
            // 
            this.AddressLabel.AutoSize = true;
            this.AddressLabel.Location = new Point(3, 31);
            this.AddressLabel.Name = "AddressLabel";
            this.AddressLabel.Size = new Size(54, 13);
            this.AddressLabel.TabIndex = 7;
            this.AddressLabel.Text = "Address";
            // 
            // AddressBox
            // 
            this.AddressBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.AddressBox.FlatStyle = FlatStyle.Flat;
            this.AddressBox.FormattingEnabled = true;
            this.AddressBox.Location = new Point(75, 28);
            this.AddressBox.MaxDropDownItems = 10;
            this.AddressBox.Name = "AddressBox";
            this.AddressBox.Size = new Size(191, 21);
            this.AddressBox.Sorted = true;
            this.AddressBox.TabIndex = 20;
            this.AddressBox.TextChanged += new EventHandler(this.AddressBox_TextChanged);
            // 
            // DataTypeBox
            // 
            this.DataTypeBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.DataTypeBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.DataTypeBox.FlatStyle = FlatStyle.Flat;
            this.DataTypeBox.FormattingEnabled = true;
            this.DataTypeBox.Location = new Point(75, 53);
            this.DataTypeBox.Name = "DataTypeBox";
            this.DataTypeBox.Size = new Size(191, 21);
            this.DataTypeBox.TabIndex = 18;
            this.DataTypeBox.Visible = false;
            // 
            // pictureBox
            // 
            this.pictureBox.Location = new Point(24, 254);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new Size(38, 35);
            this.pictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.pictureBox.TabIndex = 16;
            this.pictureBox.TabStop = false;
            // 
            // nameLabel
            // 
            this.nameLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.nameLabel.DisabledColor = null;
            this.nameLabel.Location = new Point(68, 253);
            this.nameLabel.Name = "nameLabel";
            this.nameLabel.Size = new Size(199, 33);
            this.nameLabel.TabIndex = 15;
            this.nameLabel.Text = "";
            this.nameLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ReadButton
            // 
            this.ReadButton.Anchor = AnchorStyles.Bottom;
            this.ReadButton.FlatStyle = FlatStyle.Flat;
            this.ReadButton.Location = new Point(60, 6);
            this.ReadButton.Name = "ReadButton";
            this.ReadButton.Size = new Size(75, 24);
            this.ReadButton.TabIndex = 14;
            this.ReadButton.Text = "Read";
            this.ReadButton.UseVisualStyleBackColor = true;
            this.ReadButton.Click += new EventHandler(this.ReadButton_Click);
            // 
            // separatorPanel
            // 
            this.separatorPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.separatorPanel.BackColor = SystemColors.ControlDark;
            this.separatorPanel.Location = new Point(1, 1);
            this.separatorPanel.Name = "separatorPanel";
            this.separatorPanel.Size = new Size(284, 1);
            this.separatorPanel.TabIndex = 13;
            // 
            // ChannelBox
            // 
            this.ChannelBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ChannelBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ChannelBox.FlatStyle = FlatStyle.Flat;
            this.ChannelBox.FormattingEnabled = true;
            this.ChannelBox.Location = new Point(75, 3);
            this.ChannelBox.Name = "ChannelBox";
            this.ChannelBox.Size = new Size(191, 21);
            this.ChannelBox.TabIndex = 12;
            this.ChannelBox.SelectedIndexChanged += new EventHandler(this.ChannelBox_SelectedIndexChanged);
            // 
            // WriteButton
            // 
            this.WriteButton.Anchor = AnchorStyles.Bottom;
            this.WriteButton.FlatStyle = FlatStyle.Flat;
            this.WriteButton.Location = new Point(142, 6);
            this.WriteButton.Name = "WriteButton";
            this.WriteButton.Size = new Size(75, 24);
            this.WriteButton.TabIndex = 9;
            this.WriteButton.Text = "Write";
            this.WriteButton.UseVisualStyleBackColor = true;
            this.WriteButton.Click += new EventHandler(this.Write);
            // 
            // buttonPanel
            // 
            this.buttonPanel.Controls.Add(this.WriteButton);
            this.buttonPanel.Controls.Add(this.ReadButton);
            this.buttonPanel.Controls.Add(this.separatorPanel);
            this.buttonPanel.Dock = DockStyle.Bottom;
            this.buttonPanel.Location = new Point(0, 300);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new Size(278, 34);
            this.buttonPanel.TabIndex = 22;
            // 
            // mainPanel
            // 
            this.mainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.mainPanel.Controls.Add(this.ChannelLabel);
            this.mainPanel.Controls.Add(this.ChannelBox);
            this.mainPanel.Controls.Add(this.nameLabel);
            this.mainPanel.Controls.Add(this.AddressBox);
            this.mainPanel.Controls.Add(this.pictureBox);
            this.mainPanel.Controls.Add(this.DataTypeBox);
            this.mainPanel.Controls.Add(this.propertiesBox);
            this.mainPanel.Controls.Add(this.ValueBox);
            this.mainPanel.Controls.Add(this.AddressLabel);
            this.mainPanel.Controls.Add(this.ValueLabel);
            this.mainPanel.Dock = DockStyle.Fill;
            this.mainPanel.Location = new Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Size = new Size(278, 300);
            this.mainPanel.TabIndex = 23;
            // 
            // ChannelLabel
            // 
            this.ChannelLabel.AutoSize = true;
            this.ChannelLabel.Location = new Point(3, 6);
            this.ChannelLabel.Name = "ChannelLabel";
            this.ChannelLabel.Size = new Size(44, 13);
            this.ChannelLabel.TabIndex = 21;
            this.ChannelLabel.Text = "Channel";
            // 
            // propertiesBox
            // 
            this.propertiesBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.propertiesBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.propertiesBox.DisplayFormat = "{0}";
            this.propertiesBox.Location = new Point(3, 79);
            this.propertiesBox.Name = "propertiesBox";
            this.propertiesBox.Size = new Size(264, 168);
            this.propertiesBox.TabIndex = 19;
            // 
            // ValueBox
            // 
            this.ValueBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.ValueBox.BorderStyle = BorderStyle.FixedSingle;
            this.ValueBox.Location = new Point(75, 53);
            this.ValueBox.Name = "ValueBox";
            this.ValueBox.ReadOnlyBackColor = Color.WhiteSmoke;
            this.ValueBox.Size = new Size(191, 20);
            this.ValueBox.TabIndex = 10;
            this.ValueBox.KeyDown += new KeyEventHandler(this.ValueBox_KeyDown);
            // 
            // ReadWriteValueDialog
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(278, 334);
            this.Controls.Add(this.mainPanel);
            this.Controls.Add(this.buttonPanel);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Name = "ReadWriteValueDialog";
            this.ShowIcon = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Read/Write";
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.buttonPanel.ResumeLayout(false);
            this.mainPanel.ResumeLayout(false);
            this.mainPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private void OnApplicationLanguageChanged(ApplicationLanguageChangedEventArgument modeChanged)
        {
            // Retranslates this form first, then every nested control that implements
            // IComponentTextInitialization.
            InitializeComponentText();

            var controls = this.GetAllSubControls<IComponentTextInitialization>();

            foreach (IComponentTextInitialization control in controls)
            {
                control.InitializeComponentText();
            }
        }

        private void ApplicationClosing(ApplicationClosingEventArgument argument)
        {
            // Saving on close keeps the addresses recorded by LoadParameter for the address list
            // of later sessions.
            mostRecentlyUsedService.Save();
        }
    }
}

/*
 * A WinForms user control that serves as a passive view for a signal monitor chart: it owns the
 * child controls and hands nearly every user event and property read or write straight to an
 * IMonitorControlPresenter. The constructor stores the presenter, subscribes to its MonitorUpdated
 * event, builds the controls, and only then attaches itself to the presenter. The presenter
 * therefore meets a fully built view. Host code works through the public properties and methods,
 * which mostly read and write presenter state; Logger and the two scroll bar accessors are the
 * exceptions. Updates reach the host through this control's own MonitorUpdated event.
 */
using Core.Lib;
using Core.Lib.BaseClass;
using Core.Lib.Extensions;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl, IMonitorControl
    {
        /// <summary>
        /// The presenter the view delegates to, set once in the constructor; it can be null if none
        /// was passed, and PauseDataReading checks for that before use.
        /// </summary>
        private IMonitorControlPresenter monitorControlPresenter;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The child controls below are internal rather than private, so other types in this
        /// assembly can read and change them directly instead of going through the view's public
        /// surface.
        /// </summary>
        internal PictureBox chartCtrl;
        internal Timer paintTimer;
        internal HScrollBar hScrollBar;
        internal PictureBox horzScale;
        internal PictureBox cursorCtrl;
        internal TextBox textBoxMaxValue;
        internal TextBox textBoxMinValue;
        internal VScrollBar vScrollBar;
        internal PictureBox vertScaleLeft;
        internal TextBox textBoxAlarmLow;
        internal TextBox textBoxAlarmHigh;
        internal ListView listViewLegend;
        internal PictureBox splitCtrl;
        internal Panel panelToolbox;
        internal ToolboxButton toolboxButtonOpenFile;
        internal ToolboxButton toolboxButtonSaveFile;
        internal ToolboxButton toolboxButtonChartConfiguration;
        internal ToolboxButton toolboxButtonMonitorConfiguration;
        internal ToolboxButton toolboxButtonArithmeticSignals;
        internal ToolboxButton toolboxButtonStartMonitor;
        internal ToolboxButton toolboxButtonPauseMonitor;
        internal ToolboxButton toolboxButtonStopMonitor;
        internal ToolboxButton toolboxButtonShowMeasuringPoints;
        internal ToolboxButton toolboxButtonShowValues;
        internal ToolboxButton toolboxButtonResetZoom;
        internal ToolboxButton toolboxButtonCopyToClipboard;
        internal ToolboxButton toolboxButtonOpenLegend;
        internal ToolboxButton toolboxButtonCloseLegend;
        internal ComboBox comboActiveSignal;
        internal Label labelActiveSignal;
        internal PictureBox vertScaleRight;
        internal ToolboxButton toolboxButtonAutoScale;
        internal Label labelLeftCursor;
        internal Label labelRightCursor;
        internal Panel panelMonitorControls;
        internal Panel panelActiveSignal;
        internal Label labelSearch;
        internal ToolboxButton toolboxButtonSearchForwards;
        internal ToolboxButton toolboxButtonSearchBackwards;
        internal ComboBox comboBoxSearch;
        internal TextBox textBoxLevel;
        internal Label labelScaleX;
        internal ComboBox comboSignal;
        internal ComboBox comboLineStyle;
        internal ComboBox comboLineWidth;
        internal Panel signalPanel;
        internal CheckBox checkBoxSignalVisible;
        internal Label labelSignalY2Y1;
        internal Label labelSignalY2;
        internal Label labelSignalY1;
        internal Label labelSignalAlarmHigh;
        internal Label labelSignalAlarmLow;
        internal Label labelSignalMax;
        internal Label labelSignalMin;
        internal ComboBox comboColor;
        internal Label labelLeftCursor2;
        internal Label labelRightCursor2;
        internal ToolboxButton toolboxButtonSignalList;
        internal Label labelScaleXUnit;
        internal ToolboxButton toolboxButtonAddSignal;
        internal Label labelTitle;
        internal ToolboxButton toolboxButtonExport;
        internal ToolboxButton toolboxButtonHideControls;
        internal ToolboxButton toolboxButtonShowControls;
        internal Panel panelScaleX;
        internal Panel panelMiniToolbox;
        internal ToolboxButton miniToolboxButtonStopMonitor;
        internal ToolboxButton miniToolboxButtonPauseMonitor;
        internal ToolboxButton miniToolboxButtonStartMonitor;
        internal ToolboxButton miniToolboxButtonResetZoom;
        internal Label labelSignalX2X1;
        internal ToolboxButton toolboxAlignSignals;
        internal CheckBox checkBoxDisablePolling;
        internal ToolboxButton toolboxButtonZoom;
        internal ToolboxButton toolboxButtonChangeDrive;
        internal TextBox textBoxScaleX;
        /// <summary>
        /// Passes the same translation table first to the presenter and then to the static
        /// MonitorControlConfigurationProvider, so both receive the new strings in that order.
        /// </summary>
        public void ChangeTranslations(Dictionary<string, string> translations)
        {
            monitorControlPresenter.ChangeTranslations(translations);
            MonitorControlConfigurationProvider.ChangeTranslations(translations);
        }
        /// <summary>
        /// A static lookup through the Language singleton, so it works without a control instance;
        /// what comes back for an unknown key depends on Language.getString.
        /// </summary>
        internal static string GetLangString(string sKey)
        {
            return Language.GetInstance().getString(sKey);
        }
        /// <summary>
        /// These properties hold no state of their own: each getter and setter reads or writes the
        /// matching presenter member, so a value set here is what any other user of the presenter
        /// sees.
        /// </summary>
        public ComposerVersion ComposerVersion { get => monitorControlPresenter.ComposerVersion; set => monitorControlPresenter.ComposerVersion = value; }
        public event EventHandler<MonitorUpdatedEventArgs> MonitorUpdated;
        public bool IsDemoOrOffline { get => monitorControlPresenter.IsDemoOrOffline; set => monitorControlPresenter.IsDemoOrOffline = value; }
        public IServer OPCServer { get => monitorControlPresenter.OPCServer; set => monitorControlPresenter.OPCServer = value; }
        public LaunchSelectionDialog LaunchDialog { get => monitorControlPresenter.LaunchDialog; set => monitorControlPresenter.LaunchDialog = value; }

        /// <summary>
        /// Nullable so it can report that there is no presenter: the getter yields null through the
        /// null-conditional when the presenter is missing, and the setter quietly drops the value
        /// in that case. Assigning null while a presenter exists passes null on to it.
        /// </summary>
        public bool? PauseDataReading
        {
            get
            {
                return monitorControlPresenter?.PauseDataReading;
            }
            set
            {
                if (monitorControlPresenter != null)
                    monitorControlPresenter.PauseDataReading = value;
            }
        }
        /// <summary>
        /// Read-only here; the length is whatever the presenter reports and cannot be set through
        /// the view.
        /// </summary>
        public int DataBufferLength
        {
            get
            {
                return monitorControlPresenter.DataBufferLength;
            }
        }
        /// <summary>
        /// The arrays are handed over exactly as the presenter returns or receives them; the view
        /// itself does no copying and no length check against the signal count.
        /// </summary>
        public double[] ActualMin
        {
            get => monitorControlPresenter.ActualMin;
            set => monitorControlPresenter.ActualMin = value;
        }
        public double[] ActualMax
        {
            get => monitorControlPresenter.ActualMax;
            set => monitorControlPresenter.ActualMax = value;
        }
        public bool ShowMeasuringPoints
        {
            get =>monitorControlPresenter.ShowMeasuringPoints;
            set => monitorControlPresenter.ShowMeasuringPoints = value;
        }
        public bool ShowMeasuringPointValues
        {
            get => monitorControlPresenter.ShowMeasuringPointValues;
            set => monitorControlPresenter.ShowMeasuringPointValues = value;
        }
        public MonitorState MonitorState
        {
            get => monitorControlPresenter.MonitorState;
            set => monitorControlPresenter.MonitorState = value;
        }
        public MonitorMode MonitorMode
        {
            get =>monitorControlPresenter.MonitorMode;
            set => monitorControlPresenter.MonitorMode = value;
        }
        /// <summary>
        /// Read from the presenter on each access, with no setter.
        /// </summary>
        public int MaxNumberOfSignals => monitorControlPresenter.MaxNumberOfSignals;

        /// <summary>
        /// Setting Signals or ArithmeticSignals passes the list object to the presenter's setter;
        /// SetSignals further down is a separate presenter method.
        /// </summary>
        public List<ISignal> Signals { get => monitorControlPresenter.Signals; set => monitorControlPresenter.Signals = value; }
        public List<IArithmeticSignal> ArithmeticSignals { get => monitorControlPresenter.ArithmeticSignals; set => monitorControlPresenter.ArithmeticSignals = value; }

        /// <summary>
        /// Unlike the other properties, these return the view's own scroll bar controls, so callers
        /// get the live WinForms objects.
        /// </summary>
        public HScrollBar HScrollBar => hScrollBar;

        public VScrollBar VScrollBar => vScrollBar;

        /// <summary>
        /// If presenter is null, both the subscription and Attach are skipped, but the controls are
        /// still built and the combo handlers still wired.
        /// </summary>
        public MonitorControl(IMonitorControlPresenter presenter)
        {
            // The chained assignment stores the same instance in both presenter fields.
            monitorControlPresenter = this.presenter = presenter;
            if (presenter != null)
            {
                // Subscribing before the controls are built means any MonitorUpdated the presenter
                // raises during Attach is already forwarded to this control's subscribers.
                presenter.MonitorUpdated += Presenter_MonitorUpdated;
            }
            InitializeComponent();
            InitControl();
            if (presenter != null)
            {
                // Attach runs after InitializeComponent and InitControl, so the child controls the
                // presenter may reach already exist when it receives the view.
                presenter.Attach(this);
            }
            // Both combos get key handling wired here in code; each goes to a different presenter
            // method together with a callback that runs hSync_CheckedChanged if the presenter
            // invokes it.
            comboActiveSignal.KeyDown += Control_KeyDown;
            comboSignal.KeyDown += Control_KeyDown2;
            comboActiveSignal.KeyPress += (c, e) =>
            {
                // Replacing the character with '\0' discards every typed character, so the
                // active-signal combo's text cannot be edited by typing. KeyDown is a separate
                // event and still reaches Control_KeyDown.
                e.KeyChar = '\0';
            };
        }
        public void SaveConfiguration(string fileName)
        {
            // Always passes true as the presenter's second argument; callers cannot choose another
            // value through this method.
            monitorControlPresenter.SaveConfiguration(fileName, true);
        }
        /// <summary>
        /// Re-raises the presenter's event with its original sender rather than this control, so
        /// host handlers see whatever object raised it.
        /// </summary>
        private void Presenter_MonitorUpdated(object c, MonitorUpdatedEventArgs e)
        {
            MonitorUpdated?.Invoke(c, e);
        }

        /// <summary>
        /// The one notice this view gives its host is MonitorUpdated: raised with the current mode
        /// when the monitors are bound to another (serial) connection.
        /// </summary>
        public void RestartSerialPort()
        {
            // This path uses the control itself as sender and fills Mode from MonitorMode, which
            // reads the presenter at the moment of the call.
            MonitorUpdated?.Invoke(this, new MonitorUpdatedEventArgs { Mode = MonitorMode });
        }

        /// <summary>
        /// A plain auto-property kept on the view; this setter does not pass the logger on to the
        /// presenter.
        /// </summary>
        public ICustomLogger Logger { get; set; }
        public int XAxisLength
        {
            get => monitorControlPresenter.XAxisLength;
            set => monitorControlPresenter.XAxisLength = value;
        }
        public IDeviceDrive DriveOfSignals
        {
            get => monitorControlPresenter.DriveOfSignals;
            set => monitorControlPresenter.DriveOfSignals = value;
        }
        public IMonitorSetting MonitorSettings { get => monitorControlPresenter.MonitorSettings; set => monitorControlPresenter.MonitorSettings = value; }
        /// <summary>
        /// Writes straight through to the presenter; the view keeps no copy, so a later read
        /// reflects whatever the presenter holds at that time.
        /// </summary>
        public bool AbortSearching
        {
            get => monitorControlPresenter.AbortSearching;
            set => monitorControlPresenter.AbortSearching = value;
        }
        public void AddParameters(List<ParameterBaseDTO> parameterDtoList)
        {
            monitorControlPresenter.AddParameters(parameterDtoList);
        }
        /// <summary>
        /// parSource defaults to null, and saveConfiguration is passed through unchanged; the
        /// returned signal is whatever the presenter returns.
        /// </summary>
        public ISignal AddParameter(ParameterBaseDTO parameterBaseDTO,bool saveConfiguration, IDriveParameterSource parSource = null)
        {
            return monitorControlPresenter.AddParameter(parameterBaseDTO, saveConfiguration, parSource);
        }
        public void SetSignals(List<ISignal> signalList)
        {
            monitorControlPresenter.SetSignals(signalList);
        }
        /// <summary>
        /// Configuration and sample sets are both passed by ref, so if the presenter replaces
        /// either object, the caller's variables see the replacement. The bool result comes
        /// straight from the presenter.
        /// </summary>
        public bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime)
        {
           return monitorControlPresenter.ShowDataloggerData(sampleInterval_us, ref conf, ref samplesets, startTime);
        }
        /// <summary>
        /// A stop request for host code, kept apart from the stop button, which goes to the
        /// presenter's toolboxButtonStopMonitor_Click instead.
        /// </summary>
        public void StopMonitorExternal()
        {
            monitorControlPresenter.StopMonitorExternal();
        }
        /// <summary>
        /// Each handler from here on passes sender and event args unchanged to a presenter method
        /// of similar name. The view adds no logic, so changes in behavior belong in the presenter.
        /// </summary>
        private void pictureBoxSeries_DragEnter(object sender, DragEventArgs e)
        {
            monitorControlPresenter.MonitorControl_DragEnter(sender, e);
        }
        private void pictureBoxSeries_DragDrop(object sender, DragEventArgs e)
        {
            monitorControlPresenter.MonitorControl_DragDrop(sender, e);
        }
        private void UserControlMain_Resize(object sender, EventArgs e)
        {
            monitorControlPresenter.MonitorControl_Resize(sender, e);
        }
        private void VertScaleLeft_Paint(object sender, PaintEventArgs e)
        {
            monitorControlPresenter.vertScaleLeft_Paint(sender, e);
        }
        /// <summary>
        /// The callback wrapping hSync_CheckedChanged lets the presenter decide whether and when
        /// that view method runs after handling the key.
        /// </summary>
        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            monitorControlPresenter.Control_KeyDown(sender, e, ()=>hSync_CheckedChanged());
        }
        private void Control_KeyDown2(object sender, KeyEventArgs e)
        {
            // Same pattern as Control_KeyDown, but routed to the presenter's Control_KeyDown2 for
            // the signal combo.
            monitorControlPresenter.Control_KeyDown2(sender, e, () => hSync_CheckedChanged());
        }
        private void HorzScale_Paint(object sender, PaintEventArgs e)
        {
            monitorControlPresenter.horzScale_Paint(sender, e);
        }
        private void VScrollBar_ValueChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.vScrollBar_ValueChanged(sender, e);
        }
        private void CursorCtrl_MouseDown(object sender, MouseEventArgs e)
        {
            monitorControlPresenter.cursorCtrl_MouseDown(sender, e);
        }
        private void CursorCtrl_MouseMove(object sender, MouseEventArgs e)
        {
            monitorControlPresenter.cursorCtrl_MouseMove(sender, e);
        }
        private void CursorCtrl_MouseUp(object sender, MouseEventArgs e)
        {
            monitorControlPresenter.cursorCtrl_MouseUp(sender, e);
        }
        private void TextBoxMinValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            monitorControlPresenter.textBoxMinValue_KeyPress(sender, e);
        }
        private void TextBoxMaxValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            monitorControlPresenter.textBoxMaxValue_KeyPress(sender, e);
        }
        private void VertScaleRight_Paint(object sender, PaintEventArgs e)
        {
            monitorControlPresenter.vertScaleRight_Paint(sender, e);
        }
        private void TextBoxAlarmLow_KeyPress(object sender, KeyPressEventArgs e)
        {
            monitorControlPresenter.textBoxAlarmLow_KeyPress(sender, e);
        }
        private void TextBoxAlarmHigh_KeyPress(object sender, KeyPressEventArgs e)
        {
            monitorControlPresenter.textBoxAlarmHigh_KeyPress(sender, e);
        }
        private void ComboActiveSignal_KeyPress(object sender, KeyPressEventArgs e)
        {
            monitorControlPresenter.ComboActiveSignal_KeyPress(sender, e);
        }
        private void ComboActiveSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.comboActiveSignal_SelectedIndexChanged(sender, e);
        }
        private void ToolboxButtonStartMonitor_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonStartMonitor_Click(sender, e);
        }
        private void ToolboxButtonPauseMonitor_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonPauseMonitor_Click(sender, e);
        }
        private void ToolboxButtonStopMonitor_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonStopMonitor_Click(sender, e);
        }
        private void ToolboxButtonShowMeasuringPoints_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonShowMeasuringPoints_Click(sender, e);
        }
        private void ToolboxButtonShowValues_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonShowValues_Click(sender, e);
        }
        private void ToolboxButtonResetZoom_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonResetZoom_Click(sender, e);
        }
        private void ToolboxButtonCopyToClipboard_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonCopyToClipboard_Click(sender, e);
        }
        private void ToolboxButtonOpenLegend_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonOpenLegend_Click(sender, e);
        }
        private void ToolboxButtonCloseLegend_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonCloseLegend_Click(sender, e);
        }
        private void ComboSignal_SelectedIndexChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.comboSignal_SelectedIndexChanged(sender, e);
        }
        private void ToolboxButtonAutoScale_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonAutoScale_Click(sender, e);
        }
        private void ToolboxButtonSearchForwards_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonSearchForwards_Click(sender, e);
        }
        private void ToolboxButtonSearchBackwards_Click(object sender, EventArgs e)
        {
           monitorControlPresenter.toolboxButtonSearchBackwards_Click(sender, e);
        }
        /// <summary>
        /// Forwards to the presenter's BtnSave_Click, a path separate from both the save-file and
        /// save-as toolbox handlers below.
        /// </summary>
        private void BtnSave_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.BtnSave_Click(sender, e);
        }
        /// <summary>
        /// The presenter method has a shorter name, checkBoxVisible_CheckedChanged, which matters
        /// when searching for its handling.
        /// </summary>
        private void checkBoxSignalVisible_CheckedChanged(object sender, EventArgs e)
        {
            monitorControlPresenter.checkBoxVisible_CheckedChanged(sender, e);
        }
        private void ToolboxButtonSignalList_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonSignalList_Click(sender, e);
        }
        private void ToolboxButtonAddSignal_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonAddSignal_Click(sender, e);
        }
        /// <summary>
        /// Save As and Save go to two different presenter methods, ToolboxButtonSaveAs_Click here
        /// and toolboxButtonSave_Click in ToolboxButtonSaveFile_Click below.
        /// </summary>
        private void ToolboxButtonSaveAs_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.ToolboxButtonSaveAs_Click(sender, e);
        }
        private void ToolboxButtonExport_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonExport_Click(sender, e);
        }
        private void ToolboxButtonChartConfiguration_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonChartConfiguration_Click(sender, e);
        }
        private void ToolboxButtonMonitorConfiguration_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonMonitorConfiguration_Click(sender, e);
        }
        private void ToolboxButtonArithmeticSignals_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonArithmeticSignals_Click(sender, e);
        }
        private void ToolboxButtonHideControls_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonHideControls_Click(sender, e);
        }
        private void ToolboxButtonShowControls_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonShowControls_Click(sender, e);
        }
        /// <summary>
        /// Forwards to toolboxButtonOpen_Click, whose name drops "File", so the two names do not
        /// match one to one.
        /// </summary>
        private void toolboxButtonOpenFile_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonOpen_Click(sender, e);
        }
        private void ToolboxButtonSaveFile_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonSave_Click(sender, e);
        }
        private void ToolboxAlignSignals_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxAlignSignals_Click(sender, e);
        }
        private void ToolboxButtonZoom_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonZoom_Click(sender, e);
        }
        /// <summary>
        /// Drive switching is handled entirely by the presenter; the view only relays the click.
        /// </summary>
        private void ToolboxButtonChangeDrive_Click(object sender, EventArgs e)
        {
            monitorControlPresenter.toolboxButtonChangeDrive_Click(sender, e);
        }
    }
}

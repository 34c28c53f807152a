/*
 * Defines the contract between a monitor view and its presenter. The view is attached with
 * Attach(IMonitorControl) and detached with the parameterless Detach. The view forwards its
 * WinForms mouse, paint, key, combo-box, scroll and toolbox events to the like-named handlers
 * here. The presenter exposes the shared monitor state (signal and arithmetic-signal lists, mode,
 * run state, settings, drive, OPC server) and announces changes through MonitorUpdated. Other
 * members cover reading and saving configurations, opening monitor files, showing datalogger
 * sample sets, searching the data and sizing temporary files in megabytes. Because it extends
 * IDisposable, whoever creates a presenter is expected to dispose of it.
 */
using Core.Lib.BaseClass;
using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MonCtrlLib
{
    /// <inheritdoc />
    public interface IMonitorControlPresenter : IDisposable
    {
        /// <inheritdoc/>
        event EventHandler<MonitorUpdatedEventArgs> MonitorUpdated;

        /// <inheritdoc/>
        bool AbortSearching { get; set; }

        /// <inheritdoc/>
        double[] ActualMax { get; set; }

        /// <inheritdoc/>
        double[] ActualMin { get; set; }

        /// <inheritdoc/>
        List<IArithmeticSignal> ArithmeticSignals { get; set; }

        /// <inheritdoc/>
        ComposerVersion ComposerVersion { get; set; }

        /// <inheritdoc/>
        int DataBufferLength { get; }

        /// <inheritdoc/>
        IDeviceDrive DriveOfSignals { get; set; }

        /// <inheritdoc/>
        bool IsDemoOrOffline { get; set; }

        /// <inheritdoc/>
        LaunchSelectionDialog LaunchDialog { get; set; }

        /// <inheritdoc/>
        int MaxNumberOfSignals { get; }

        /// <inheritdoc/>
        IMonCtrlStyle MonCtrlStyle { get; }

        /// <inheritdoc/>
        MonitorMode MonitorMode { get; set; }

        /// <inheritdoc/>
        IMonitorSetting MonitorSettings { get; set; }

        /// <inheritdoc/>
        MonitorState MonitorState { get; set; }

        /// <inheritdoc/>
        IServer OPCServer { get; set; }

        /// <inheritdoc/>
        bool? PauseDataReading { get; set; }

        /// <inheritdoc/>
        bool ShowMeasuringPoints { get; set; }

        /// <inheritdoc/>
        bool ShowMeasuringPointValues { get; set; }

        /// <inheritdoc/>
        List<ISignal> Signals { get; set; }

        /// <inheritdoc/>
        int XAxisLength { get; set; }

        /// <inheritdoc/>
        ISignal AddParameter(ParameterBaseDTO parameterBaseDTO, bool saveConfiguration, IDriveParameterSource parSource = default);

        /// <inheritdoc/>
        void AddParameters(List<ParameterBaseDTO> parameterDtoList);

        /// <inheritdoc/>
        void Align();

        /// <inheritdoc/>
        void AlignCancelled();

        /// <inheritdoc/>
        void Attach(IMonitorControl view);

        /// <inheritdoc/>
        bool CanClose();

        /// <inheritdoc/>
        void ChangeTranslations(Dictionary<string, string> translations);

        /// <inheritdoc/>
        void chartCtrl_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void chartCtrl_MouseMove(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void chartCtrl_MouseUp(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void chartCtrl_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void chartCtrl_SizeChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void checkBoxVisible_CheckedChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboActiveSignal_SelectedIndexChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboColor_DrawItem(object sender, DrawItemEventArgs e);

        /// <inheritdoc/>
        void comboColor_SelectedIndexChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboColor_TextChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboLineStyle_SelectedIndexChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboLineStyle_TextChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboLineWidth_SelectedIndexChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboLineWidth_TextChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboSignal_SelectedIndexChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void comboSignal_TextChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        void cursorCtrl_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void cursorCtrl_MouseLeave(object sender, EventArgs e);

        /// <inheritdoc/>
        void cursorCtrl_MouseMove(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void cursorCtrl_MouseUp(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void cursorCtrl_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void Detach();

        /// <inheritdoc/>
        void DrivesReconnected();

        /// <inheritdoc/>
        void FetchDataIntoDisplayBuffer(int signal);

        /// <inheritdoc/>
        double GetFileSizeMB(string sFile);

        /// <inheritdoc/>
        double GetMeasurementTimeInSeconds();

        /// <inheritdoc/>
        double GetTemporaryFileSizeMB();

        /// <inheritdoc/>
        double GetTotalSizeOfTemporaryFilesMB();

        /// <inheritdoc/>
        bool HandleDataloggerData();

        /// <inheritdoc/>
        void horzScale_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void horzScale_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void HostSizeChanged();

        /// <inheritdoc/>
        void hScrollBar_Scroll(object sender, ScrollEventArgs e);

        /// <inheritdoc/>
        void hScrollBar_ValueChanged(object sender, EventArgs e);

        /// <inheritdoc/>
        bool InitialiseMonitor();

        /// <inheritdoc/>
        void InitLegend(bool hasLanguageChanged);

        /// <inheritdoc/>
        void listViewLegend_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e);

        /// <inheritdoc/>
        void listViewLegend_DrawSubItem(object sender, DrawListViewSubItemEventArgs e);

        /// <inheritdoc/>
        void listViewLegend_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e);

        /// <inheritdoc/>
        void listViewLegend_MouseClick(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void listViewLegend_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        bool LockMonitor(bool lockState);

        /// <inheritdoc/>
        void miniToolboxButtonPauseMonitor_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void miniToolboxButtonResetZoom_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void miniToolboxButtonStartMonitor_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void miniToolboxButtonStopMonitor_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void MonitorControl_DragDrop(object sender, DragEventArgs e);

        /// <inheritdoc/>
        void MonitorControl_DragEnter(object sender, DragEventArgs e);

        /// <inheritdoc/>
        void MonitorControl_Load(object sender, EventArgs e);

        /// <inheritdoc/>
        void MonitorControl_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void MonitorControl_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void MonitorControl_Resize(object sender, EventArgs e);

        /// <inheritdoc/>
        void OpenLegend(bool open);

        /// <inheritdoc/>
        void OpenMonitorFile();

        /// <inheritdoc/>
        void PaintTimer_Tick(object sender, EventArgs e);

        /// <inheritdoc/>
        void panelActiveSignal_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void panelActiveSignal_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void panelMonitorControls_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void panelToolbox_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void ProcessConfiguration(string serializedConfiguration);

        /// <inheritdoc/>
        int ReadConfiguration(string sFileName, bool reportErrorToUser, bool showDialog);

        /// <inheritdoc/>
        bool SaveConfiguration(string fileName, bool saveWhenNoSignals);

        /// <inheritdoc/>
        void SaveDefaultConfiguration(bool saveWhenNoSignals);

        /// <inheritdoc/>
        void SearchData(bool backwards, int iSignal, double dLevel, int trigger);

        /// <inheritdoc/>
        void SelectAlignmentPosition1();

        /// <inheritdoc/>
        void SelectAlignmentPosition2();

        /// <inheritdoc/>
        void SetSignals(List<ISignal> signalList);

        /// <inheritdoc/>
        bool ShowDataloggerData(uint sampleInterval_us, ref DataloggerConfiguration conf, ref DataloggerSampleSets samplesets, DateTime startTime);

        /// <inheritdoc/>
        void ShutDown();

        /// <inheritdoc/>
        void splitCtrl_MouseEnter(object sender, EventArgs e);

        /// <inheritdoc/>
        void splitCtrl_MouseLeave(object sender, EventArgs e);

        /// <inheritdoc/>
        void splitCtrl_MouseMove(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void splitCtrl_MouseUp(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void splitCtrl_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void StopMonitorExternal();

        /// <inheritdoc/>
        void textBoxAlarmHigh_KeyPress(object sender, KeyPressEventArgs e);

        /// <inheritdoc/>
        void textBoxAlarmHigh_Leave(object sender, EventArgs e);

        /// <inheritdoc/>
        void textBoxAlarmLow_KeyPress(object sender, KeyPressEventArgs e);

        /// <inheritdoc/>
        void textBoxAlarmLow_Leave(object sender, EventArgs e);

        /// <inheritdoc/>
        void textBoxMaxValue_KeyPress(object sender, KeyPressEventArgs e);

        /// <inheritdoc/>
        void textBoxMaxValue_Leave(object sender, EventArgs e);

        /// <inheritdoc/>
        void textBoxMinValue_KeyPress(object sender, KeyPressEventArgs e);

        /// <inheritdoc/>
        void textBoxMinValue_Leave(object sender, EventArgs e);

        /// <inheritdoc/>
        void textBoxScaleX_KeyDown(object sender, KeyEventArgs e);

        /// <inheritdoc/>
        void textBoxScaleX_KeyPress(object sender, KeyPressEventArgs e);

        /// <inheritdoc/>
        void toolboxAlignSignals_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonAddSignal_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonArithmeticSignals_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonAutoScale_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonChangeDrive_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonChartConfiguration_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonCloseLegend_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonCopyToClipboard_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonExport_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonHideControls_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonMonitorConfiguration_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonOpen_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonOpenLegend_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonPauseMonitor_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonResetZoom_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonSave_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonSearchBackwards_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonSearchForwards_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonShowControls_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonShowMeasuringPoints_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonShowValues_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonSignalList_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonStartMonitor_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonStopMonitor_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void toolboxButtonZoom_Click(object sender, EventArgs e);

        /// <inheritdoc/>
        void vertScaleLeft_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void vertScaleLeft_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void vertScaleRight_MouseDown(object sender, MouseEventArgs e);

        /// <inheritdoc/>
        void vertScaleRight_Paint(object sender, PaintEventArgs e);

        /// <inheritdoc/>
        void vScrollBar_ValueChanged(object sender, EventArgs e);
    
        // Called by the view in these forms (MonitorControl.cs).
        void Control_KeyDown(object sender, KeyEventArgs e, Action afterKeyDown);
        /// <summary>
        /// Takes the same arguments as Control_KeyDown, giving the view a second key-down entry
        /// point. In both, the view passes its own follow-up work as the afterKeyDown delegate,
        /// which leaves it to the implementation whether and when that work runs.
        /// </summary>
        void Control_KeyDown2(object sender, KeyEventArgs e, Action afterKeyDown);
        /// <summary>
        /// Receives characters typed into the active-signal combo box, separately from
        /// comboActiveSignal_SelectedIndexChanged, which handles selection changes. With
        /// KeyPressEventArgs, a handler can set e.Handled to true so the control drops the typed
        /// character.
        /// </summary>
        void ComboActiveSignal_KeyPress(object sender, KeyPressEventArgs e);
        /// <summary>
        /// Has the standard EventHandler signature, so the view can subscribe it directly to a
        /// button's Click event. It is separate from toolboxButtonSave_Click. The file-level
        /// members are SaveConfiguration, which takes a file name and a saveWhenNoSignals flag and
        /// returns a bool, and SaveDefaultConfiguration, which takes only the flag.
        /// </summary>
        void BtnSave_Click(object sender, EventArgs e);
        /// <summary>
        /// Carries only the sender and EventArgs, like the other click entries, so any target file
        /// name has to be obtained inside the implementation rather than passed by the caller.
        /// </summary>
        void ToolboxButtonSaveAs_Click(object sender, EventArgs e);
        // Called by the view's event wrappers (MonitorControl.ToolboxControlsAndWrappers.cs).
        void OnStartAcquisitionSelected(object sender, MouseEventArgs e);
        /// <summary>
        /// Forward-search entry used by the view's wrappers. Unlike SearchData(backwards, iSignal,
        /// dLevel, trigger), it receives no signal index, level or trigger value from its caller.
        /// </summary>
        void OnSearchForwards(object sender, EventArgs e);
        /// <summary>
        /// Backward counterpart of OnSearchForwards with the same EventHandler signature. The
        /// toolbox click handlers for both search directions are separate members of this
        /// interface.
        /// </summary>
        void OnSearchBackwards(object sender, EventArgs e);
    }
}

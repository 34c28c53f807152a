/*
 * Exposes the control's child widgets as public read-only properties and sends their events
 * through small private wrappers to handler methods on the presenter. Outside code reads a
 * property to reach the live child control, such as a text box or the paint timer, and changes
 * made through that reference act on the control on screen. Each wrapper passes its sender and
 * event arguments unchanged to one presenter method, so the presenter holds the behaviour and this
 * class only owns the widgets. A public SetStyle lets callers outside the class reach the
 * protected style switch of the base control.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl, IMonitorControl
    {
        #region Properties

        /// <summary>
        /// Returns the forms timer itself, so a caller can enable, disable or retime it; Interval
        /// is in milliseconds, so 50 gives a tick about twenty times a second while it is enabled.
        /// </summary>
        public System.Windows.Forms.Timer PaintTimer { [MethodImpl(MethodImplOptions.NoInlining)] get { return paintTimer; } }

        /// <summary>
        /// Every property in this region is get-only and marked NoInlining, so the JIT keeps each
        /// getter as a real call. The backing field cannot be replaced from outside, but the
        /// returned object can be changed through the reference.
        /// </summary>
        public System.Windows.Forms.PictureBox HorzScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return horzScale; }
        }

        /// <summary>
        /// Cursor picture box; the wrappers OnCursorPain_, OnCursorMouseDown_, OnCursorMouseMove_
        /// and OnCursorMouseLeave_ below call the presenter's cursorCtrl handlers.
        /// </summary>
        public System.Windows.Forms.PictureBox CursorCtrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return cursorCtrl; }
        }

        /// <summary>
        /// Setting Text through this reference raises neither Leave nor KeyPress, so a change made
        /// in code does not run the presenter's textBoxMaxValue_Leave or textBoxMaxValue_KeyPress
        /// handlers.
        /// </summary>
        public System.Windows.Forms.TextBox TextBoxMaxValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return textBoxMaxValue; }
        }

        public System.Windows.Forms.TextBox TextBoxMinValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return textBoxMinValue; }
        }

        /// <summary>
        /// Left vertical scale; the wrapper OnPaintVertScale_ calls presenter.vertScaleLeft_Paint,
        /// even though its name does not say left.
        /// </summary>
        public System.Windows.Forms.PictureBox VertScaleLeft
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return vertScaleLeft; }
        }

        public System.Windows.Forms.TextBox TextBoxAlarmLow
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return textBoxAlarmLow; }
        }

        public System.Windows.Forms.TextBox TextBoxAlarmHigh
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return textBoxAlarmHigh; }
        }

        /// <summary>
        /// The legend's draw wrappers call presenter draw handlers. ListView raises
        /// DrawColumnHeader and DrawSubItem only while its OwnerDraw is true, so those handlers
        /// stay idle otherwise.
        /// </summary>
        public System.Windows.Forms.ListView ListViewLegend
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return listViewLegend; }
        }

        public System.Windows.Forms.PictureBox SplitCtrl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return splitCtrl; }
        }

        public System.Windows.Forms.Panel PanelToolbox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return panelToolbox; }
        }

        /// <summary>
        /// Each toolbox property returns one ToolboxButton field. The click wrappers below match
        /// them by name, for example OnOpenFileButtonClick_ calls
        /// presenter.toolboxButtonOpen_Click.
        /// </summary>
        public ToolboxButton ToolboxButtonOpenFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonOpenFile; }
        }

        public ToolboxButton ToolboxButtonSaveFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonSaveFile; }
        }

        public ToolboxButton ToolboxButtonChartConfiguration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonChartConfiguration; }
        }

        public ToolboxButton ToolboxButtonMonitorConfiguration
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonMonitorConfiguration; }
        }

        public ToolboxButton ToolboxButtonArithmeticSignals
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonArithmeticSignals; }
        }

        /// <summary>
        /// Start, pause and stop each have a click wrapper below. OnStartAcquisitionSelected_ is a
        /// separate wrapper taking MouseEventArgs that calls presenter.OnStartAcquisitionSelected.
        /// </summary>
        public ToolboxButton ToolboxButtonStartMonitor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonStartMonitor; }
        }

        public ToolboxButton ToolboxButtonPauseMonitor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonPauseMonitor; }
        }

        public ToolboxButton ToolboxButtonStopMonitor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonStopMonitor; }
        }

        public ToolboxButton ToolboxButtonShowMeasuringPoints
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonShowMeasuringPoints; }
        }

        public ToolboxButton ToolboxButtonShowValues
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonShowValues; }
        }

        public ToolboxButton ToolboxButtonResetZoom
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonResetZoom; }
        }

        public ToolboxButton ToolboxButtonCopyToClipboard
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonCopyToClipboard; }
        }

        public ToolboxButton ToolboxButtonOpenLegend
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonOpenLegend; }
        }

        public ToolboxButton ToolboxButtonCloseLegend
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonCloseLegend; }
        }

        /// <summary>
        /// Setting SelectedIndex from code raises SelectedIndexChanged just as a user pick does. It
        /// does not fire if the index is unchanged. So a new index set through this property
        /// reaches the presenter's handler whenever OnActiveSignalChange_ is attached.
        /// </summary>
        public System.Windows.Forms.ComboBox ComboActiveSignal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return comboActiveSignal; }
        }

        public System.Windows.Forms.PictureBox VertScaleRight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return vertScaleRight; }
        }

        public ToolboxButton ToolboxButtonAutoScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonAutoScale; }
        }

        public System.Windows.Forms.Label LabelLeftCursor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return labelLeftCursor; }
        }

        public System.Windows.Forms.Label LabelRightCursor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return labelRightCursor; }
        }

        public System.Windows.Forms.Panel PanelMonitorControls
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return panelMonitorControls; }
        }

        public System.Windows.Forms.Panel PanelActiveSignal
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return panelActiveSignal; }
        }

        /// <summary>
        /// The search buttons have two pairs of wrappers. OnSearchForwardsButtonClick_ and
        /// OnSearchBackwardsButtonClick_ call the toolbox click handlers. OnSearchForwards_ and
        /// OnSearchBackwards_ call presenter.OnSearchForwards and presenter.OnSearchBackwards,
        /// which are different methods.
        /// </summary>
        public ToolboxButton ToolboxButtonSearchForwards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonSearchForwards; }
        }

        public ToolboxButton ToolboxButtonSearchBackwards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return toolboxButtonSearchBackwards; }
        }

        public System.Windows.Forms.ComboBox ComboBoxSearch
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return comboBoxSearch; }
        }

        public System.Windows.Forms.TextBox TextBoxLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return textBoxLevel; }
        }
        #endregion

        #region Events

        /// <summary>
        /// Every wrapper in this region has the (object, EventArgs-type) signature that event
        /// subscription needs, and forwards the call to the presenter's handler. The field is read
        /// when the event fires, not when the handler is attached, so replacing the presenter later
        /// redirects all events without resubscribing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStartAcquisitionSelected_(object c, MouseEventArgs e) { presenter.OnStartAcquisitionSelected(c, e); }

        /// <summary>
        /// The PaintEventArgs Graphics is valid only during this paint pass, so the presenter's
        /// cursorCtrl_Paint must draw within the call and not keep e.Graphics.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCursorPain_(object c, PaintEventArgs e) { presenter.cursorCtrl_Paint(c, e); }

        /// <summary>
        /// OnMouseDown_, OnMouseUp_, OnMouseMove_, OnSizeChanged_ and OnPicControlPaint_ all feed
        /// the presenter's chartCtrl handlers. If presenter is null when any wrapper runs, the call
        /// throws NullReferenceException from inside the event.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseDown_(object c, MouseEventArgs e) { presenter.chartCtrl_MouseDown(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseUp_(object c, MouseEventArgs e) { presenter.chartCtrl_MouseUp(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSizeChanged_(object c, EventArgs e) { presenter.chartCtrl_SizeChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMouseMove_(object c, MouseEventArgs e) { presenter.chartCtrl_MouseMove(c, e); }

        /// <summary>
        /// Chart paint goes to chartCtrl_Paint; the same rule as the cursor paint applies, so the
        /// drawing must finish before the call returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPicControlPaint_(object c, PaintEventArgs e) { presenter.chartCtrl_Paint(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCursorMouseDown_(object c, MouseEventArgs e) { presenter.cursorCtrl_MouseDown(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCursorMouseMove_(object c, MouseEventArgs e) { presenter.cursorCtrl_MouseMove(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCursorMouseLeave_(object c, EventArgs e) { presenter.cursorCtrl_MouseLeave(c, e); }

        /// <summary>
        /// Forms timer ticks arrive on the UI thread through the message loop, so PaintTimer_Tick
        /// can touch controls directly. A tick waits while that thread is busy in another handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPaintTimerTick_(object c, EventArgs e) { presenter.PaintTimer_Tick(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPaintHorzScale_(object c, PaintEventArgs e) { presenter.horzScale_Paint(c, e); }


        /// <summary>
        /// Calls only the left-scale handler; the right scale goes through OnVertScaleRightPaint_
        /// to vertScaleRight_Paint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPaintVertScale_(object c, PaintEventArgs e) { presenter.vertScaleLeft_Paint(c, e); }

        /// <summary>
        /// Click wrappers take plain EventArgs, which is the Click signature. The button that
        /// raised the event reaches the presenter as c.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenFileButtonClick_(object c, EventArgs e) { presenter.toolboxButtonOpen_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnChartConfigButtonClick_(object c, EventArgs e) { presenter.toolboxButtonChartConfiguration_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMonitorConfigButtonClick_(object c, EventArgs e) { presenter.toolboxButtonMonitorConfiguration_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnArithmeticSignalsButtonClick_(object c, EventArgs e) { presenter.toolboxButtonArithmeticSignals_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSaveFileButtonClick_(object c, EventArgs e) { presenter.toolboxButtonSave_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStartButtonClick_(object c, EventArgs e) { presenter.toolboxButtonStartMonitor_Click(c, e); }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPauseButtonClick_(object c, EventArgs e) { presenter.toolboxButtonPauseMonitor_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStopButtonClick_(object c, EventArgs e) { presenter.toolboxButtonStopMonitor_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowMeasuringPointsButtonClick_(object c, EventArgs e) { presenter.toolboxButtonShowMeasuringPoints_Click(c, e); }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnShowValuesButtonClick_(object c, EventArgs e) { presenter.toolboxButtonShowValues_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnResetZoomButtonClick_(object c, EventArgs e) { presenter.toolboxButtonResetZoom_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCopyToClipboardButtonClick_(object c, EventArgs e) { presenter.toolboxButtonCopyToClipboard_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnOpenLegendButtonClick_(object c, EventArgs e) { presenter.toolboxButtonOpenLegend_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCloseLegendButtonClick_(object c, EventArgs e) { presenter.toolboxButtonCloseLegend_Click(c, e); }

        /// <summary>
        /// Fires on each change of selected index. This includes changes made from code, so the
        /// presenter's handler can run while other code is filling or resetting the combo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnActiveSignalChange_(object c, EventArgs e) { presenter.comboActiveSignal_SelectedIndexChanged(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAutoScaleButtonClick_(object c, EventArgs e) { presenter.toolboxButtonAutoScale_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchForwardsButtonClick_(object c, EventArgs e) { presenter.toolboxButtonSearchForwards_Click(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchBackwardsButtonClick_(object c, EventArgs e) { presenter.toolboxButtonSearchBackwards_Click(c, e); }

        /// <summary>
        /// Takes plain EventArgs and calls presenter.OnSearchForwards, not
        /// toolboxButtonSearchForwards_Click. Which event is bound to it decides when that path
        /// runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchForwards_(object c, EventArgs e) { presenter.OnSearchForwards(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSearchBackwards_(object c, EventArgs e) { presenter.OnSearchBackwards(c, e); }


        /// <summary>
        /// Leave fires when focus moves off the box, so textBoxMaxValue_Leave runs once per focus
        /// exit. It does not run for each edit, and text typed without leaving is seen only by the
        /// KeyPress wrapper.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaxValueLeave_(object c, EventArgs e) { presenter.textBoxMaxValue_Leave(c, e); }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMinValueLeave_(object c, EventArgs e) { presenter.textBoxMinValue_Leave(c, e); }


        /// <summary>
        /// The alarm boxes follow the same pattern as max and min. Leave runs the presenter once
        /// per focus exit, and KeyPress runs it per character.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmLowLeave_(object c, EventArgs e) { presenter.textBoxAlarmLow_Leave(c, e); }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmHighLeave_(object c, EventArgs e) { presenter.textBoxAlarmHigh_Leave(c, e); }




        /// <summary>
        /// Paint for the right scale; as with the other paint wrappers, e.Graphics is valid only
        /// for this pass.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnVertScaleRightPaint_(object c, PaintEventArgs e) { presenter.vertScaleRight_Paint(c, e); }


        /// <summary>
        /// Scroll is raised for each step of a drag and again with Type EndScroll on release. So
        /// hScrollBar_Scroll can run several times for one drag, and e.NewValue holds the position
        /// being moved to.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnHorzScroll_(object c, ScrollEventArgs e) { presenter.hScrollBar_Scroll(c, e); }


        /// <summary>
        /// The same KeyPressEventArgs object reaches the presenter. If the handler sets e.Handled
        /// to true, the text box does not insert the character, which lets the presenter reject
        /// keys one at a time.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMaxValueKeyPress_(object c, KeyPressEventArgs e) { presenter.textBoxMaxValue_KeyPress(c, e); }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnMinValueKeyPress_(object c, KeyPressEventArgs e) { presenter.textBoxMinValue_KeyPress(c, e); }



        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmLowKeyPress_(object c, KeyPressEventArgs e) { presenter.textBoxAlarmLow_KeyPress(c, e); }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAlarmHighKeyPress_(object c, KeyPressEventArgs e) { presenter.textBoxAlarmHigh_KeyPress(c, e); }


        /// <summary>
        /// Owner-draw events: the presenter must paint the whole header or cell, or set
        /// e.DrawDefault, or that area stays blank.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLegendDrawColumnHeader_(object c, DrawListViewColumnHeaderEventArgs e) { presenter.listViewLegend_DrawColumnHeader(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLegendDrawSubItem_(object c, DrawListViewSubItemEventArgs e) { presenter.listViewLegend_DrawSubItem(c, e); }

        /// <summary>
        /// Raised once for each item whose selection changes. Moving the selection from one row to
        /// another calls the presenter twice: once with IsSelected false for the old row, once with
        /// true for the new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLegendItemSelectionChanged_(object c, ListViewItemSelectionChangedEventArgs e) { presenter.listViewLegend_ItemSelectionChanged(c, e); }


        /// <summary>
        /// Only mouse move and mouse leave for the splitter picture box are forwarded, to
        /// splitCtrl_MouseMove and splitCtrl_MouseLeave.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSplitMouseMove_(object c, MouseEventArgs e) { presenter.splitCtrl_MouseMove(c, e); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSplitMouseLeave_(object c, EventArgs e) { presenter.splitCtrl_MouseLeave(c, e); }








        /// <summary>
        /// UserControl raises Load once, before the control is first shown. presenter must be
        /// assigned by then, or this first forwarded call throws.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnControlLoad_(object c, EventArgs e) { presenter.MonitorControl_Load(c, e); }
        #endregion

        #region Methods

        /// <summary>
        /// This public method has the same signature as the protected Control.SetStyle and hides
        /// it, which lets outside code change the style flags. It calls the protected
        /// Control.SetStyle. The parameter named userPaint takes any ControlStyles value,
        /// including combined flags, not only UserPaint.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetStyle(ControlStyles userPaint, bool value) { base.SetStyle(userPaint, value); }
        #endregion
    }

}

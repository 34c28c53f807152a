/*
 * Gives outside code read-only access to the child controls of the MonitorControl user control:
 * combo boxes, labels, panels, check boxes, a text box, a picture box and ToolboxButton instances.
 * Each property has only a getter that returns its backing field directly. Callers therefore get
 * the live control object, not a copy, and can read or change its state, subscribe to its events
 * or add children, but cannot swap the field for another control. No getter checks for null or
 * builds anything lazily, so each returns whatever the field holds at the moment of the call.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows;

namespace MonCtrlLib
{
    public partial class MonitorControl : UserControl, IMonitorControl
    {
        #region Designer

        /// <summary>
        /// Returns the same ComboBox instance on every call, so filling Items or setting
        /// SelectedIndex through this reference acts on the control shown on screen, and any
        /// SelectedIndexChanged handlers attached to it run as usual.
        /// </summary>
        public System.Windows.Forms.ComboBox ComboSignal
        {
            // NoInlining keeps the JIT from folding this field read into the caller, so each
            // access runs as its own method call; the returned value is the same either way, so
            // the attribute changes how the call is compiled, not what it returns.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.comboSignal; }
        }

        public System.Windows.Forms.ComboBox ComboLineStyle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.comboLineStyle; }
        }

        public System.Windows.Forms.ComboBox ComboLineWidth
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.comboLineWidth; }
        }

        /// <summary>
        /// The panel's Controls collection is reachable through this reference, so callers can add,
        /// remove or reorder the panel's children, but with no setter the panel itself cannot be
        /// replaced from outside.
        /// </summary>
        public System.Windows.Forms.Panel SignalPanel
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.signalPanel; }
        }

        /// <summary>
        /// Callers can read or set Checked and attach to CheckedChanged through the returned
        /// CheckBox; setting Checked from code raises CheckedChanged just as a click does, but only
        /// when the value actually changes.
        /// </summary>
        public System.Windows.Forms.CheckBox CheckBoxSignalVisible
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.checkBoxSignalVisible; }
        }

        /// <summary>
        /// The label getters from here on all work alike: each hands back the stored Label, and any
        /// Text assigned through it shows on the next repaint, with no formatting or validation
        /// done here.
        /// </summary>
        public System.Windows.Forms.Label LabelSignalY2Y1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalY2Y1; }
        }

        public System.Windows.Forms.Label LabelSignalY2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalY2; }
        }

        public System.Windows.Forms.Label LabelSignalY1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalY1; }
        }

        public System.Windows.Forms.Label LabelSignalAlarmHigh
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalAlarmHigh; }
        }

        public System.Windows.Forms.Label LabelSignalAlarmLow
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalAlarmLow; }
        }

        public System.Windows.Forms.Label LabelSignalMax
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalMax; }
        }

        public System.Windows.Forms.Label LabelSignalMin
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalMin; }
        }

        /// <summary>
        /// The ComboBox comes back with whatever Items the field already holds; nothing in this
        /// getter fills the list or keeps it in step with the other combo boxes.
        /// </summary>
        public System.Windows.Forms.ComboBox ComboColor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.comboColor; }
        }

        public System.Windows.Forms.Label LabelLeftCursor2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelLeftCursor2; }
        }

        public System.Windows.Forms.Label LabelRightCursor2
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelRightCursor2; }
        }

        /// <summary>
        /// This getter only returns the ToolboxButton field and adds no behaviour of its own; each
        /// ToolboxButton getter in this file returns a different field.
        /// </summary>
        public ToolboxButton ToolboxButtonSignalList
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonSignalList; }
        }

        public System.Windows.Forms.Label LabelScaleXUnit
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelScaleXUnit; }
        }

        public ToolboxButton  ToolboxButtonAddSignal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonAddSignal; }
        }

        public System.Windows.Forms.Label LabelTitle
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelTitle; }
        }

        public ToolboxButton  ToolboxButtonExport
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonExport; }
        }

        public ToolboxButton  ToolboxButtonHideControls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonHideControls; }
        }

        public ToolboxButton ToolboxButtonShowControls
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonShowControls; }
        }

        public System.Windows.Forms.Panel PanelScaleX
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.panelScaleX; }
        }

        /// <summary>
        /// Returning the panel rather than its buttons lets a caller show or hide the whole group
        /// at once through Visible, while the four getters that follow reach the individual buttons
        /// inside it.
        /// </summary>
        public System.Windows.Forms.Panel PanelMiniToolbox
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.panelMiniToolbox; }
        }

        public ToolboxButton MiniToolboxButtonStopMonitor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.miniToolboxButtonStopMonitor; }
        }

        public ToolboxButton MiniToolboxButtonPauseMonitor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.miniToolboxButtonPauseMonitor; }
        }

        public ToolboxButton MiniToolboxButtonStartMonitor
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.miniToolboxButtonStartMonitor; }
        }

        public ToolboxButton MiniToolboxButtonResetZoom
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.miniToolboxButtonResetZoom; }
        }

        public System.Windows.Forms.Label LabelSignalX2X1
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.labelSignalX2X1; }
        }

        public ToolboxButton ToolboxAlignSignals
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxAlignSignals; }
        }

        /// <summary>
        /// Reading Checked here gives only the box's current state at the moment of the call; this
        /// getter links it to no other logic.
        /// </summary>
        public System.Windows.Forms.CheckBox CheckBoxDisablePolling
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.checkBoxDisablePolling; }
        }

        public ToolboxButton ToolboxButtonZoom
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonZoom; }
        }

        public ToolboxButton ToolboxButtonChangeDrive
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.toolboxButtonChangeDrive; }
        }

        /// <summary>
        /// Text read through this TextBox is the raw string as entered, so any parsing into a
        /// number, and handling of empty or malformed input, falls to the caller.
        /// </summary>
        public System.Windows.Forms.TextBox TextBoxScaleX
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return this.textBoxScaleX; }
        }
        #endregion

        #region IMonitorControl Members
        /// <summary>
        /// Unlike the getters above, these read their fields without the this qualifier, which
        /// makes no difference to the result; the PictureBox returned here exposes Image and the
        /// Paint event, so callers can draw into it directly.
        /// </summary>
        public System.Windows.Forms.PictureBox ChartCtrl
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return chartCtrl; }
        }

        public System.Windows.Forms.Label LabelActiveSignal
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return labelActiveSignal; }
        }

        public System.Windows.Forms.Label LabelSearch
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return labelSearch; }
        }

        /// <summary>
        /// Like every other property in this file it has no setter, so code that tries to assign
        /// LabelScaleX from outside will not compile.
        /// </summary>
        public System.Windows.Forms.Label LabelScaleX
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return labelScaleX; }
        }
        #endregion
    }
}

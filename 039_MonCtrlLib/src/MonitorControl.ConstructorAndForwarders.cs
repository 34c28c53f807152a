using Core.Lib.Interface;
using Core.Lib.Utils;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Draw = System.Drawing;

namespace MonCtrlLib
{
    /// <summary>
    /// Zentrales UserControl für alle Monitore (MCO und UMH)
    /// Es dient zur Darstellung der Messdaten und für alle Funktionalitäten, die mit der Darstellung in zusammenhang stehen
    /// </summary>
    public partial class MonitorControl : UserControl, IMonitorControl
    {
        #region IMonitorControl implementation

        /// <summary>
        /// These members implement IMonitorControl explicitly, so the presenter can reach the
        /// control through the interface alone. Height and Width are read-only through the
        /// interface even though the control can still resize itself.
        /// </summary>
        int IMonitorControl.Height => Height;

        int IMonitorControl.Width => Width;

        /// <summary>
        /// Writing Enabled through the interface changes the real control state, which also affects
        /// all child controls.
        /// </summary>
        bool IMonitorControl.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        bool IMonitorControl.Visible
        {
            get => Visible;
            set => Visible = value;
        }

        int IMonitorControl.Left => Left;

        int IMonitorControl.Right => Right;

        /// <summary>
        /// This converts a point from this control's client coordinates to screen coordinates. It
        /// is used where positions must be related to the screen rather than to the control.
        /// </summary>
        Point IMonitorControl.PointToScreen(Point point) => PointToScreen(point);

        /// <summary>
        /// When update is true, child controls such as the chart and scale panels are invalidated
        /// together with this control.
        /// </summary>
        void IMonitorControl.Invalidate(bool update) => Invalidate(update);

        #endregion

        #region Initialisierung ...

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="MonitorControl"/>-Klasse.
        /// </summary>
        public MonitorControl()
        {
            // The designer-generated setup must run first, because every handler and child control
            // used later is wired up there.
            InitializeComponent();

            // This must run after InitializeComponent, because comboBoxHzFilter is created there
            // and would still be null before it.
            InitControl();
        }

        /// <summary>
        /// Initialisiert die UI-Elemente
        /// </summary>
        private void InitControl()
        {
            // Binding through a BindingSource lets the combo box read the entries of
            // Filter.HzFilters as a list. Each entry must expose the Key and Value properties
            // named below, or the binding fails at runtime.
            comboBoxHzFilter.DataSource = new BindingSource(Filter.HzFilters, null);
            // The Key text is shown to the user.
            comboBoxHzFilter.DisplayMember = "Key";
            // SelectedValue returns the Value of the chosen entry, not its displayed Key.
            comboBoxHzFilter.ValueMember = "Value";

            // Replacing every typed character with Keys.None (0) discards keyboard input. The user
            // can then only pick an existing entry, so the combo box never holds text that is
            // missing from Filter.HzFilters.
            comboBoxHzFilter.KeyPress += (s, e) => { e.KeyChar = (char)Keys.None; };
        }

        #endregion      

        #region Close, Sizechanged, Load, Required ...

        /// <summary>
        /// Prüft, ob der Monitor geschlossen werden kann.
        /// </summary>
        /// <returns>
        /// <c>true</c> wenn der Monitor geschlossen werden kann, andernfalls, <c>false</c>.
        /// </returns>
        public bool CanClose() => presenter.CanClose();

        /// <summary>
        /// Fährt den Monitor herunter
        /// </summary>
        public void ShutDown() => presenter.ShutDown();

        /// <summary>
        /// Wird aufgerufen, wenn sich die Client-Grösse vom Host (Form) ändert
        /// </summary>
        public void HostSizeChanged() => presenter.HostSizeChanged();

        /// <summary>
        /// Initialisiert den Monitor
        /// </summary>
        public bool InitialiseMonitor() => presenter.InitialiseMonitor();

        /// <summary>
        /// Öffnet die Monitordatei
        /// </summary>
        public void OpenMonitorFile() => presenter.OpenMonitorFile();

        /// <summary>
        /// Sperrt den Monitor
        /// </summary>
        /// <param name="lockState">
        /// <c>true</c> wenn der Monitor gesperrt werden soll, andernfalls, <c>false</c>.
        /// </param>
        public bool LockMonitor(bool lockState) => presenter.LockMonitor(lockState);

        /// <summary>
        /// Topology neu auslesen
        /// </summary>
        public void DrivesReconnected() => presenter.DrivesReconnected();

        /// <summary>
        /// Liefert die Daten aus der Drive in die Puffer
        /// </summary>
        /// <param name="signal">
        /// Signalindex.
        /// </param>
        public void FetchDataIntoDisplayBuffer(int signal) => presenter.FetchDataIntoDisplayBuffer(signal);

        /// <summary>
        /// Gibt die Messzeit in Sekunden zurück
        /// </summary>
        /// <returns>
        /// Messzeit in Sekunden
        /// </returns>
        public double GetMeasurementTimeInSeconds() => presenter.GetMeasurementTimeInSeconds();

        /// <summary>
        /// Gibt die Größe der temporären Datei der abgelegten Messwerte zurück
        /// </summary>
        /// <returns>
        /// Größe der temporären Dateien infolge der abzulegenden Messwerte
        /// </returns>
        public double GetTemporaryFileSizeMB() => presenter.GetTemporaryFileSizeMB();

        #endregion

        #region Cursorero, LoadConfiguration, SaveConfiguration, ...
        /// <summary>
        /// Speichert die Monitorkonfiguration.
        /// </summary>
        /// <param name="saveWhenNoSignals">
        /// Ob die Konfiguration auch gespeichert werden soll, wenn keine Signale im Monitor eingefügt wurden.
        /// </param>
        /// <returns>Return, ob Konfiguration gespeichert wurde.</returns>
        public bool SaveConfiguration(string path, bool saveWhenNoSignals)
        {
            // The result comes straight from the presenter. When saveWhenNoSignals is false and no
            // signals were added, it is the presenter that decides to report false.
            return presenter.SaveConfiguration(path, saveWhenNoSignals);
        }
    
        /// <summary>
        /// Lade/Wendet eine Konfiguration an.
        /// </summary>
        /// <param name="path">
        /// Pfad der einzulesenden Monitor-Konfigurationsdatei (*.mon).
        /// </param>
        public void ProcessConfiguration(string path)
        {
            // Loading and applying the configuration both happen in the presenter. This method
            // returns nothing, so a caller cannot tell here whether the file was applied.
            presenter.ProcessConfiguration(path);
        }

        #endregion

        /// <summary>
        /// The alignment steps only forward to the presenter. This class enforces no order between
        /// the two position selections, Align and cancellation.
        /// </summary>
        public void AlignCancelled() => presenter.AlignCancelled();

        public void SelectAlignmentPosition1() => presenter.SelectAlignmentPosition1();

        public void SelectAlignmentPosition2() => presenter.SelectAlignmentPosition2();

        public void Align() => presenter.Align();

        #region Eventhandler MonitorControl

        /// <summary>
        /// The event handlers below contain no logic of their own. They forward sender and event
        /// arguments unchanged, so the presenter can tell which panel raised the event.
        /// </summary>
        private void MonitorControl_DragDrop(object sender, DragEventArgs e) => presenter.MonitorControl_DragDrop(sender, e);

        private void MonitorControl_DragEnter(object sender, DragEventArgs e) => presenter.MonitorControl_DragEnter(sender, e);

        private void MonitorControl_Load(object sender, EventArgs e) => presenter.MonitorControl_Load(sender, e);

        private void MonitorControl_Paint(object sender, PaintEventArgs e) => presenter.MonitorControl_Paint(sender, e);

        private void MonitorControl_MouseDown(object sender, MouseEventArgs e) => presenter.MonitorControl_MouseDown(sender, e);

        private void MonitorControl_Resize(object sender, EventArgs e) => presenter.MonitorControl_Resize(sender, e);

        private void toolboxButtonOpenLegend_Click(object sender, EventArgs e) => presenter.toolboxButtonOpenLegend_Click(sender, e);

        private void toolboxButtonCloseLegend_Click(object sender, EventArgs e) => presenter.toolboxButtonCloseLegend_Click(sender, e);
        #endregion

        #region Eventhandler Panel linke und rechte Achse
        private void vertScaleLeft_MouseDown(object sender, MouseEventArgs e) => presenter.vertScaleLeft_MouseDown(sender, e);

        private void vertScaleLeft_Paint(object sender, PaintEventArgs e) => presenter.vertScaleLeft_Paint(sender, e);
        #endregion

        #region Eventhandler Panel chartCtrl (Darstellungsfläche)
        private void chartCtrl_MouseUp(object sender, MouseEventArgs e) => presenter.chartCtrl_MouseUp(sender, e);

        private void chartCtrl_MouseMove(object sender, MouseEventArgs e) => presenter.chartCtrl_MouseMove(sender, e);
        private void chartCtrl_MouseDown(object sender, MouseEventArgs e) => presenter.chartCtrl_MouseDown(sender, e);

        private void chartCtrl_Paint(object sender, PaintEventArgs e) => presenter.chartCtrl_Paint(sender, e);
        private void chartCtrl_SizeChanged(object sender, EventArgs e) => presenter.chartCtrl_SizeChanged(sender, e);

        #endregion

        #region Eventhandler Panel horzScale (horizontale Achse)
        private void horzScale_MouseDown(object sender, MouseEventArgs e) => presenter.horzScale_MouseDown(sender, e);

        private void horzScale_Paint(object sender, PaintEventArgs e) => presenter.horzScale_Paint(sender, e);

        #endregion

        #region Eventhandler Panel cursorLegend (Legende für die Cursor)
        private void cursorCtrl_MouseUp(object sender, MouseEventArgs e) => presenter.cursorCtrl_MouseUp(sender, e);

        private void cursorCtrl_MouseMove(object sender, MouseEventArgs e) => presenter.cursorCtrl_MouseMove(sender, e);

        private void cursorCtrl_MouseLeave(object sender, EventArgs e) => presenter.cursorCtrl_MouseLeave(sender, e);

        private void cursorCtrl_MouseDown(object sender, MouseEventArgs e) => presenter.cursorCtrl_MouseDown(sender, e);
        
        private void cursorCtrl_Paint(object sender, PaintEventArgs e) => presenter.cursorCtrl_Paint(sender, e);
        #endregion

        #region Eventhandler Panel splitCtrl (Horizontaler Splitter)
        private void splitCtrl_MouseUp(object sender, MouseEventArgs e) => presenter.splitCtrl_MouseUp(sender, e);

        private void splitCtrl_MouseMove(object sender, MouseEventArgs e) => presenter.splitCtrl_MouseMove(sender, e);
        private void splitCtrl_MouseLeave(object sender, EventArgs e) => presenter.splitCtrl_MouseLeave(sender, e);
        private void splitCtrl_MouseEnter(object sender, EventArgs e) => presenter.splitCtrl_MouseEnter(sender, e);
        private void splitCtrl_Paint(object sender, PaintEventArgs e) => presenter.splitCtrl_Paint(sender, e);
        #endregion

        #region Eventhandler Panel hzScaleLegend und vzScaleLegend (Scalierungs-Komponenten)
        private void vertScaleRight_MouseDown(object sender, MouseEventArgs e) => presenter.vertScaleRight_MouseDown(sender, e);
        private void vertScaleRight_Paint(object sender, PaintEventArgs e) => presenter.vertScaleRight_Paint(sender, e);

        #endregion

        private void miniToolboxButtonStartMonitor_Click(object sender, EventArgs e) => presenter.miniToolboxButtonStartMonitor_Click(sender, e);

        private void miniToolboxButtonPauseMonitor_Click(object sender, EventArgs e) => presenter.miniToolboxButtonPauseMonitor_Click(sender, e);

        private void miniToolboxButtonStopMonitor_Click(object sender, EventArgs e) => presenter.miniToolboxButtonStopMonitor_Click(sender, e);

        private void miniToolboxButtonResetZoom_Click(object sender, EventArgs e) => presenter.miniToolboxButtonResetZoom_Click(sender, e);

        private void toolboxButtonHideControls_Click(object sender, EventArgs e) => presenter.toolboxButtonHideControls_Click(sender, e);

        private void toolboxButtonShowControls_Click(object sender, EventArgs e) => presenter.toolboxButtonShowControls_Click(sender, e);

        private void textBoxScaleX_KeyPress(object sender, KeyPressEventArgs e) => presenter.textBoxScaleX_KeyPress(sender, e);

        private void textBoxScaleX_KeyDown(object sender, KeyEventArgs e) => presenter.textBoxScaleX_KeyDown(sender, e);
    }
}

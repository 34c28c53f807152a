/*
 * A dialog for editing a style object in a PropertyGrid while a separate monitor control repaints
 * to show the edits. SetMonitorControl supplies the control to repaint. SelectPropertyGrid stores
 * a clone of the style in savedStyle and shows the original in the grid. Each grid edit repaints
 * the monitor control. Apply calls Restore on the grid's object with that clone, repaints the
 * monitor control and the form, and closes; Close only closes. All controls are held in
 * object-typed fields and reached only through static helpers that cast them to their WinForms
 * types.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MonCtrlLib;
using static k5ssueAkIxqIam2jng.FormHooks;

namespace PropertyInspector {
    internal partial class InspectorForm : System.Windows.Forms.Form, IDialogChartSetting {
        /// <summary>
        /// All fields are typed object, and each helper casts them back to a concrete type. A wrong
        /// type throws InvalidCastException at the call rather than at assignment. savedStyle stays
        /// null until SelectPropertyGrid runs.
        /// </summary>
        private object monitorControl, components, propertyGrid, closeButton, applyButton, savedStyle;
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal InspectorForm() {
            // Warmup and PrepareForm run before InitializeComponent creates the child controls, so
            // propertyGrid and both buttons are still null during those two calls.
            RunStartup();
            PrepareForm(this);
            InitializeComponent();
        }
        /// <summary>
        /// Write-only; must be set before SelectPropertyGrid or any grid edit, since the value-changed and
        /// apply handlers cast this field to Control.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMonitorControl(IMonitorControl value) { monitorControl = value; }
        /// <summary>
        /// Calling this again replaces savedStyle with a clone of the new object, so Apply always
        /// pairs the current grid object with the clone of the last style selected. A null argument
        /// throws inside PrepareItem when Clone is called.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SelectPropertyGrid(IMonCtrlStyle o) {
            // Clone runs before the grid gets the object, so the appearance is
            // captured before any edit can reach it.
            savedStyle = PrepareItem(o); SetSelectedObject(propertyGrid, o);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyButtonClick(object sender, System.EventArgs e) {
            // When the grid holds no style, as after SelectPropertyGrid was never called, nothing
            // is committed or redrawn and the dialog still closes.
            IMonCtrlStyle u = GetSelectedObject(propertyGrid) as IMonCtrlStyle;
            // The as-cast yields null both for an empty grid and for a selected object that does
            // not implement IMonCtrlStyle.
            if (u != null) {
                // Restore is called on the object being edited, and it receives the clone taken
                // before editing began.
                CommitItem(u, savedStyle);
                // Invalidate(true) also invalidates child controls. The monitor control is
                // repainted first, then this form.
                InvalidateControl(monitorControl, true);
                InvalidateView(this, true);
            }
            // Reassigning the same object makes the grid re-read its values, so it reflects
            // anything Restore changed before the form closes.
            SetSelectedObject(propertyGrid, u);
            CloseForm(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseButtonClick(object sender, System.EventArgs e) {
            // No Restore call and no clone handling happens here. Values already typed into the
            // grid stay on the object, because the grid writes to the selected object directly.
            CloseForm(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PropertyGridPropertyValueChanged(object sender, System.Windows.Forms.PropertyValueChangedEventArgs e) {
            // This repaints on every committed grid edit, so the monitor control previews changes
            // before Apply is pressed.
            InvalidateControl(monitorControl, true);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing) {
            // Disposing happens only on the explicit path (disposing true) and only when a
            // container exists. base.Dispose runs in every case.
            if (disposing && components != null) { DisposeObject(components); }
            base.Dispose(disposing);
        }
        /// <summary>
        /// SuspendLayout and ResumeLayout bracket all property changes so layout is not recomputed
        /// per setter. Tab indices are 0, 1 and 3. Controls are added in the order apply, close,
        /// grid.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent() {
            propertyGrid = new System.Windows.Forms.PropertyGrid();
            closeButton = new System.Windows.Forms.Button();
            applyButton = new System.Windows.Forms.Button();
            BeginLayoutUpdate(this);
            // 
            // propertyGrid
            // 
            SetLocation(propertyGrid, new System.Drawing.Point(11, 20));
            SetControlName(propertyGrid, LookupString(11826));
            SetSize(propertyGrid, new System.Drawing.Size(514, 396));
            SetTabIndex(propertyGrid, 0);
            SubscribePropertyChanged(propertyGrid, new System.Windows.Forms.PropertyValueChangedEventHandler(PropertyGridPropertyValueChanged));
            // 
            // closeButton
            // 
            SetLocation(closeButton, new System.Drawing.Point(352, 432));
            SetControlName(closeButton, LookupString(11846));
            SetSize(closeButton, new System.Drawing.Size(75, 23));
            SetTabIndex(closeButton, 1);
            SetText(closeButton, LookupString(11860));
            SetVisualStyleBackColor(closeButton, true);
            SubscribeClick(closeButton, new System.EventHandler(CloseButtonClick));
            // 
            // applyButton
            // 
            SetLocation(applyButton, new System.Drawing.Point(449, 432));
            SetControlName(applyButton, LookupString(11868));
            SetSize(applyButton, new System.Drawing.Size(75, 23));
            SetTabIndex(applyButton, 3);
            SetText(applyButton, LookupString(324));
            SetVisualStyleBackColor(applyButton, true);
            SubscribeClick(applyButton, new System.EventHandler(ApplyButtonClick));
            // 
            // InspectorForm
            // 
            SetAutoScaleDimensions(this, new System.Drawing.SizeF(6f, 13f));
            SetAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            SetClientSize(this, new System.Drawing.Size(534, 465));
            SetControlBox(this, false);
            AddControl(GetControls(this), applyButton);
            AddControl(GetControls(this), closeButton);
            AddControl(GetControls(this), propertyGrid);
            SetFormBorderStyle(this, System.Windows.Forms.FormBorderStyle.FixedDialog);
            SetMaximizeBox(this, false);
            SetMinimizeBox(this, false);
            SetWindowName(this, LookupString(11890));
            SetText(this, LookupString(11930));
            EndLayoutUpdate(this, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void RunStartup() { Bootstrap.Startup.Warmup(); }
        /// <summary>
        /// Throws InvalidCastException when the argument is not an IMonCtrlStyle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object PrepareItem(object o) { return ((IMonCtrlStyle)o).Clone(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSelectedObject(object o, object s) { ((System.Windows.Forms.PropertyGrid)o).SelectedObject = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetSelectedObject(object o) { return ((System.Windows.Forms.PropertyGrid)o).SelectedObject; }
        /// <summary>
        /// o is the object Restore is called on, and s is passed as its argument. A null s passes
        /// through the cast unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CommitItem(object o, object s) { ((IMonCtrlStyle)o).Restore((IMonCtrlStyle)s); }
        /// <summary>
        /// This has the same body as InvalidateView. The two are used separately for the monitor
        /// control and for this form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvalidateControl(object o, bool s) { ((System.Windows.Forms.Control)o).Invalidate(s); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void InvalidateView(object o, bool s) { ((System.Windows.Forms.Control)o).Invalidate(s); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseForm(object o) { ((System.Windows.Forms.Form)o).Close(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object o) { ((System.IDisposable)o).Dispose(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void BeginLayoutUpdate(object o) { ((System.Windows.Forms.Control)o).SuspendLayout(); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetLocation(object o, System.Drawing.Point s) { ((System.Windows.Forms.Control)o).Location = s; }
        /// <summary>
        /// Maps an integer key to a resource string and returns it as object. Callers such as
        /// SetText and SetControlName cast it to string.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object LookupString(int o) { return global::ResourceStrings.ResourceStrings.PMHanM2DI2(o); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlName(object o, object s) { ((System.Windows.Forms.Control)o).Name = (string)s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetSize(object o, System.Drawing.Size s) { ((System.Windows.Forms.Control)o).Size = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetTabIndex(object o, int s) { ((System.Windows.Forms.Control)o).TabIndex = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SubscribePropertyChanged(object o, object s) { ((System.Windows.Forms.PropertyGrid)o).PropertyValueChanged += (System.Windows.Forms.PropertyValueChangedEventHandler)s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetText(object o, object s) { ((System.Windows.Forms.Control)o).Text = (string)s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetVisualStyleBackColor(object o, bool s) { ((System.Windows.Forms.ButtonBase)o).UseVisualStyleBackColor = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SubscribeClick(object o, object s) { ((System.Windows.Forms.Control)o).Click += (System.EventHandler)s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleDimensions(object o, System.Drawing.SizeF s) { ((System.Windows.Forms.ContainerControl)o).AutoScaleDimensions = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleMode(object o, System.Windows.Forms.AutoScaleMode s) { ((System.Windows.Forms.ContainerControl)o).AutoScaleMode = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetClientSize(object o, System.Drawing.Size s) { ((System.Windows.Forms.Form)o).ClientSize = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetControlBox(object o, bool s) { ((System.Windows.Forms.Form)o).ControlBox = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object GetControls(object o) { return ((System.Windows.Forms.Control)o).Controls; }
        /// <summary>
        /// Expects the ControlCollection returned by GetControls, passed back as object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void AddControl(object o, object s) { ((System.Windows.Forms.Control.ControlCollection)o).Add((System.Windows.Forms.Control)s); }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetFormBorderStyle(object o, System.Windows.Forms.FormBorderStyle s) { ((System.Windows.Forms.Form)o).FormBorderStyle = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMaximizeBox(object o, bool s) { ((System.Windows.Forms.Form)o).MaximizeBox = s; }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetMinimizeBox(object o, bool s) { ((System.Windows.Forms.Form)o).MinimizeBox = s; }
        /// <summary>
        /// Sets Name, the same as SetControlName. Here it is applied to the form itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetWindowName(object o, object s) { ((System.Windows.Forms.Control)o).Name = (string)s; }
        /// <summary>
        /// With false, layout resumes without immediately performing pending layout requests.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void EndLayoutUpdate(object o, bool s) { ((System.Windows.Forms.Control)o).ResumeLayout(s); }
    }
}

/*
 * Builds and runs a fixed-size dialog for choosing an export scope, a sample set and a file path.
 * The constructor runs a startup call and lays out the controls in InitializeComponent. It then
 * fixes the border, selects starting radio buttons and enables the all-samples option from its
 * argument. On Load, visible captions are replaced with strings looked up by number and passed
 * through MonitorControl.Translate. The controls are internal fields, so code in the same assembly
 * can read the user's choices, and every property change goes through a small static helper that
 * casts its object argument to the needed WinForms type.
 */
namespace MonCtrlLib
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public partial class DialogExportGraph : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Scope choice: both radio buttons sit in groupBoxScope, so checking one unchecks the
        /// other.
        /// </summary>
        internal System.Windows.Forms.RadioButton radioOptionCurrent;
        internal System.Windows.Forms.RadioButton radioOptionGraphs;
        internal System.Windows.Forms.GroupBox groupBoxScope;
        /// <summary>
        /// Holds the three sample radio buttons, which are mutually exclusive only with each other,
        /// not with the scope buttons.
        /// </summary>
        internal System.Windows.Forms.GroupBox groupBoxSamples;
        internal System.Windows.Forms.RadioButton radioSampleRange;
        internal System.Windows.Forms.RadioButton radioAllSamples;
        internal System.Windows.Forms.RadioButton radioSelectedSamples;
        private System.Windows.Forms.Button buttonOk;
        private System.Windows.Forms.Button buttonCancel;
        internal System.Windows.Forms.Label labelFileName;
        internal System.Windows.Forms.TextBox textBoxFilePath;

        /// <summary>
        /// Order matters: InitializeComponent must run before the calls that follow, because they
        /// use the fields it creates and would otherwise hit null references. FixedDialog stops the
        /// user resizing the 311 by 204 client area. Passing false greys out radioAllSamples but
        /// does not change its Checked state.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DialogExportGraph(bool allowSelectionAllSamples)
        {
            InitializeSharedRuntime();
            CZ3AwtpRL4FnUvop89M(this);
            InitializeComponent();
            SetFormBorderStyle(this, System.Windows.Forms.FormBorderStyle.FixedDialog);
            // Neither call sets Checked directly; each goes through Control.Select on one button
            // in each group.
            FocusControl(radioOptionCurrent);
            FocusControl(radioSelectedSamples);
            SetControlEnabled(radioAllSamples, allowSelectionAllSamples);
        }

        /// <summary>
        /// buttonOk carries DialogResult.OK, and Button sets the form's DialogResult before raising
        /// Click, so the result is still OK when Close runs here.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ButtonOk_Click(object o, System.EventArgs s)
        {
            CloseForm(this);
        }

        /// <summary>
        /// Runs after InitializeComponent, so these eleven assignments overwrite the design-time
        /// captions, and editing those captions in InitializeComponent has no visible effect on
        /// these controls. GetResourceString returns object and SetControlText casts it to string,
        /// so a non-string result throws InvalidCastException.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void DialogExportGraph_Load(object o, System.EventArgs s)
        {
            SetControlText(radioAllSamples, ToDisplayText(GetResourceString(1740)));
            SetControlText(radioOptionCurrent, ToDisplayText(GetResourceString(1740)));
            SetControlText(radioSelectedSamples, ToDisplayText(GetResourceString(1758)));
            SetControlText(radioSampleRange, ToDisplayText(GetResourceString(1802)));
            SetControlText(radioOptionGraphs, ToDisplayText(GetResourceString(1802)));
            SetControlText(groupBoxSamples, ToDisplayText(GetResourceString(1828)));
            SetControlText(groupBoxScope, ToDisplayText(GetResourceString(1854)));
            SetControlText(labelFileName, ToDisplayText(GetResourceString(1880)));
            SetControlText(buttonCancel, ToDisplayText(GetResourceString(194)));
            SetControlText(buttonOk, ToDisplayText(GetResourceString(1906)));
            SetControlText(this, ToDisplayText(GetResourceString(1922)));
        }

        /// <summary>
        /// disposing is true on an explicit Dispose call; on the finalizer path it is false and
        /// components is left alone. base.Dispose runs in both cases.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                DisposeObject(components);
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates every control, then sets position, size, tab order and caption with layout
        /// suspended on both group boxes and the form, so nothing is re-laid out for each property.
        /// Each container is resumed with false and then laid out once, inner boxes before the
        /// form. Geometry fits the 311 by 204 client area: buttons at y 171 with height 23 end at
        /// 194, and the path box spans x 12 to 299. AutoScaleDimensions of 6 by 13 in Font mode
        /// rescales this at run time; a font 7 units wide stretches widths by 7/6.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            radioOptionCurrent = new System.Windows.Forms.RadioButton();
            radioOptionGraphs = new System.Windows.Forms.RadioButton();
            groupBoxScope = new System.Windows.Forms.GroupBox();
            groupBoxSamples = new System.Windows.Forms.GroupBox();
            radioSelectedSamples = new System.Windows.Forms.RadioButton();
            radioSampleRange = new System.Windows.Forms.RadioButton();
            radioAllSamples = new System.Windows.Forms.RadioButton();
            buttonOk = new System.Windows.Forms.Button();
            buttonCancel = new System.Windows.Forms.Button();
            labelFileName = new System.Windows.Forms.Label();
            textBoxFilePath = new System.Windows.Forms.TextBox();
            SuspendControlLayout(groupBoxScope);
            SuspendControlLayout(groupBoxSamples);
            SuspendFormLayout(this);

            SetAutoSize(radioOptionCurrent, true);
            SetLocation(radioOptionCurrent, new System.Drawing.Point(29, 29));
            SetControlName(radioOptionCurrent, GetResourceString(1958));
            SetSize(radioOptionCurrent, new System.Drawing.Size(36, 17));
            SetTabIndex(radioOptionCurrent, 0);
            SetRadioTabStop(radioOptionCurrent, true);
            SetControlText(radioOptionCurrent, GetResourceString(2004));
            SetUseVisualStyleBackColor(radioOptionCurrent, true);

            SetAutoSize(radioOptionGraphs, true);
            SetLocation(radioOptionGraphs, new System.Drawing.Point(29, 52));
            SetControlName(radioOptionGraphs, GetResourceString(2014));
            SetSize(radioOptionGraphs, new System.Drawing.Size(55, 17));
            SetTabIndex(radioOptionGraphs, 1);
            SetRadioTabStop(radioOptionGraphs, true);
            SetControlText(radioOptionGraphs, GetResourceString(2068));
            SetUseVisualStyleBackColor(radioOptionGraphs, true);

            AddControl(GetGroupBoxControls(groupBoxScope), radioOptionCurrent);
            AddControl(GetGroupBoxControls(groupBoxScope), radioOptionGraphs);
            SetLocation(groupBoxScope, new System.Drawing.Point(12, 12));
            SetControlName(groupBoxScope, GetResourceString(2086));
            SetSize(groupBoxScope, new System.Drawing.Size(108, 102));
            SetTabIndex(groupBoxScope, 2);
            SetGroupBoxTabStop(groupBoxScope, false);
            SetControlText(groupBoxScope, GetResourceString(2120));

            AddControl(GetGroupBoxControls(groupBoxSamples), radioSelectedSamples);
            AddControl(GetGroupBoxControls(groupBoxSamples), radioSampleRange);
            AddControl(GetGroupBoxControls(groupBoxSamples), radioAllSamples);
            SetLocation(groupBoxSamples, new System.Drawing.Point(136, 12));
            SetControlName(groupBoxSamples, GetResourceString(2138));
            SetSize(groupBoxSamples, new System.Drawing.Size(165, 102));
            SetTabIndex(groupBoxSamples, 3);
            SetGroupBoxTabStop(groupBoxSamples, false);
            SetControlText(groupBoxSamples, GetResourceString(2172));

            SetAutoSize(radioSelectedSamples, true);
            SetLocation(radioSelectedSamples, new System.Drawing.Point(41, 66));
            SetControlName(radioSelectedSamples, GetResourceString(2190));
            SetSize(radioSelectedSamples, new System.Drawing.Size(104, 17));
            SetTabIndex(radioSelectedSamples, 2);
            SetRadioTabStop(radioSelectedSamples, true);
            SetControlText(radioSelectedSamples, GetResourceString(2244));
            SetUseVisualStyleBackColor(radioSelectedSamples, true);

            SetAutoSize(radioSampleRange, true);
            SetLocation(radioSampleRange, new System.Drawing.Point(41, 43));
            SetControlName(radioSampleRange, GetResourceString(2278));
            SetSize(radioSampleRange, new System.Drawing.Size(55, 17));
            SetTabIndex(radioSampleRange, 1);
            SetRadioTabStop(radioSampleRange, true);
            SetControlText(radioSampleRange, GetResourceString(2068));
            SetUseVisualStyleBackColor(radioSampleRange, true);

            SetAutoSize(radioAllSamples, true);
            SetLocation(radioAllSamples, new System.Drawing.Point(41, 20));
            SetControlName(radioAllSamples, GetResourceString(2332));
            SetSize(radioAllSamples, new System.Drawing.Size(36, 17));
            SetTabIndex(radioAllSamples, 0);
            SetRadioTabStop(radioAllSamples, true);
            SetControlText(radioAllSamples, GetResourceString(2004));
            SetUseVisualStyleBackColor(radioAllSamples, true);

            SetButtonDialogResult(buttonOk, System.Windows.Forms.DialogResult.OK);
            SetLocation(buttonOk, new System.Drawing.Point(41, 171));
            SetControlName(buttonOk, GetResourceString(1622));
            SetSize(buttonOk, new System.Drawing.Size(75, 23));
            SetTabIndex(buttonOk, 4);
            SetControlText(buttonOk, GetResourceString(1642));
            SetUseVisualStyleBackColor(buttonOk, true);
            AddClickHandler(buttonOk, new System.EventHandler(ButtonOk_Click));

            SetButtonDialogResult(buttonCancel, System.Windows.Forms.DialogResult.Cancel);
            SetLocation(buttonCancel, new System.Drawing.Point(182, 171));
            SetControlName(buttonCancel, GetResourceString(296));
            SetSize(buttonCancel, new System.Drawing.Size(75, 23));
            SetTabIndex(buttonCancel, 5);
            SetControlText(buttonCancel, GetResourceString(324));
            SetUseVisualStyleBackColor(buttonCancel, true);

            SetAutoSize(labelFileName, true);
            SetLocation(labelFileName, new System.Drawing.Point(12, 121));
            SetControlName(labelFileName, GetResourceString(2378));
            SetSize(labelFileName, new System.Drawing.Size(54, 13));
            SetTabIndex(labelFileName, 6);
            SetControlText(labelFileName, GetResourceString(2406));

            SetLocation(textBoxFilePath, new System.Drawing.Point(12, 137));
            SetControlName(textBoxFilePath, GetResourceString(2426));
            SetSize(textBoxFilePath, new System.Drawing.Size(287, 20));
            SetTabIndex(textBoxFilePath, 7);

            SetAutoScaleDimensions(this, new System.Drawing.SizeF(6f, 13f));
            SetAutoScaleMode(this, System.Windows.Forms.AutoScaleMode.Font);
            SetClientSize(this, new System.Drawing.Size(311, 204));
            AddControl(GetFormControls(this), textBoxFilePath);
            AddControl(GetFormControls(this), labelFileName);
            AddControl(GetFormControls(this), buttonCancel);
            AddControl(GetFormControls(this), buttonOk);
            AddControl(GetFormControls(this), groupBoxSamples);
            AddControl(GetFormControls(this), groupBoxScope);
            SetFormName(this, GetResourceString(2458));
            SetControlText(this, GetResourceString(2458));
            AddLoadHandler(this, new System.EventHandler(DialogExportGraph_Load));
            ResumeControlLayout(groupBoxScope, false);
            PerformControlLayout(groupBoxScope);
            ResumeControlLayout(groupBoxSamples, false);
            PerformControlLayout(groupBoxSamples);
            ResumeFormLayout(this, false);
            PerformFormLayout(this);
        }

        /// <summary>
        /// Called first in the constructor, before any control exists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void InitializeSharedRuntime()
        {
            Bootstrap.Startup.Warmup();
        }

        /// <summary>
        /// The cast throws InvalidCastException if o is not a Form. Every helper below follows the
        /// same cast-then-act pattern.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormBorderStyle(object o, System.Windows.Forms.FormBorderStyle s)
        {
            ((System.Windows.Forms.Form)(o)).FormBorderStyle = s;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void FocusControl(object o)
        {
            ((System.Windows.Forms.Control)(o)).Select();
        }

        /// <summary>
        /// A disabled control stays visible but ignores mouse and keyboard input.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlEnabled(object o, bool s)
        {
            ((System.Windows.Forms.Control)(o)).Enabled = s;
        }

        /// <summary>
        /// For a form shown with ShowDialog, Close hides it and returns control to the caller
        /// rather than disposing it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void CloseForm(object o)
        {
            ((System.Windows.Forms.Form)(o)).Close();
        }

        /// <summary>
        /// Looks a string up by integer key in StringTable.Resources2. The result is typed object
        /// and is cast to string later by SetControlText, SetControlName or SetFormName.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetResourceString(int o)
        {
            return StringTable.Resources2.PMHanM2DI2(o);
        }

        /// <summary>
        /// Only the Load handler passes captions through MonitorControl.Translate;
        /// InitializeComponent sets its captions untranslated.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object ToDisplayText(object o)
        {
            return MonitorControl.Translate(o);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlText(object o, object s)
        {
            ((System.Windows.Forms.Control)(o)).Text = (string)(s);
        }

        /// <summary>
        /// The cast to IDisposable throws if o does not implement it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void DisposeObject(object o)
        {
            ((System.IDisposable)(o)).Dispose();
        }

        /// <summary>
        /// Does the same as SuspendFormLayout. SuspendLayout calls nest, so each must be matched by
        /// a ResumeLayout, which InitializeComponent does once per container.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SuspendControlLayout(object o)
        {
            ((System.Windows.Forms.Control)(o)).SuspendLayout();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SuspendFormLayout(object o)
        {
            ((System.Windows.Forms.Control)(o)).SuspendLayout();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetAutoSize(object o, bool s)
        {
            ((System.Windows.Forms.Control)(o)).AutoSize = s;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetLocation(object o, System.Drawing.Point s)
        {
            ((System.Windows.Forms.Control)(o)).Location = s;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetControlName(object o, object s)
        {
            ((System.Windows.Forms.Control)(o)).Name = (string)(s);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetSize(object o, System.Drawing.Size s)
        {
            ((System.Windows.Forms.Control)(o)).Size = s;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetTabIndex(object o, int s)
        {
            ((System.Windows.Forms.Control)(o)).TabIndex = s;
        }

        /// <summary>
        /// Casts to RadioButton, so only radio buttons may be passed; group boxes use
        /// SetGroupBoxTabStop instead.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetRadioTabStop(object o, bool s)
        {
            ((System.Windows.Forms.RadioButton)(o)).TabStop = s;
        }

        /// <summary>
        /// ButtonBase is the common base of Button and RadioButton, so this one helper serves both.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetUseVisualStyleBackColor(object o, bool s)
        {
            ((System.Windows.Forms.ButtonBase)(o)).UseVisualStyleBackColor = s;
        }

        /// <summary>
        /// Returns the same collection as GetFormControls, typed as object so it can be handed to
        /// AddControl.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetGroupBoxControls(object o)
        {
            return ((System.Windows.Forms.Control)(o)).Controls;
        }

        /// <summary>
        /// Add also removes the control from any earlier parent. Later additions sit lower in
        /// z-order, so in InitializeComponent groupBoxScope, added last, is drawn beneath the
        /// others where they overlap.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddControl(object o, object s)
        {
            ((System.Windows.Forms.Control.ControlCollection)(o)).Add((System.Windows.Forms.Control)(s));
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetGroupBoxTabStop(object o, bool s)
        {
            ((System.Windows.Forms.GroupBox)(o)).TabStop = s;
        }

        /// <summary>
        /// With any value other than None, clicking the button sets the form's DialogResult, which
        /// ends a modal ShowDialog.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetButtonDialogResult(object o, System.Windows.Forms.DialogResult s)
        {
            ((System.Windows.Forms.Button)(o)).DialogResult = s;
        }

        /// <summary>
        /// Adds to the existing handlers rather than replacing them, so registering twice makes the
        /// handler run twice per click.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddClickHandler(object o, object s)
        {
            ((System.Windows.Forms.Control)(o)).Click += (System.EventHandler)(s);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleDimensions(object o, System.Drawing.SizeF s)
        {
            ((System.Windows.Forms.ContainerControl)(o)).AutoScaleDimensions = s;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetAutoScaleMode(object o, System.Windows.Forms.AutoScaleMode s)
        {
            ((System.Windows.Forms.ContainerControl)(o)).AutoScaleMode = s;
        }

        /// <summary>
        /// ClientSize excludes the border and title bar; the outer size grows with the FixedDialog
        /// frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetClientSize(object o, System.Drawing.Size s)
        {
            ((System.Windows.Forms.Form)(o)).ClientSize = s;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static object GetFormControls(object o)
        {
            return ((System.Windows.Forms.Control)(o)).Controls;
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void SetFormName(object o, object s)
        {
            ((System.Windows.Forms.Control)(o)).Name = (string)(s);
        }

        /// <summary>
        /// Load fires once, before the form is first shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void AddLoadHandler(object o, object s)
        {
            ((System.Windows.Forms.Form)(o)).Load += (System.EventHandler)(s);
        }

        /// <summary>
        /// false defers the pending layout; the PerformControlLayout call after it then lays the
        /// container out once.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResumeControlLayout(object o, bool s)
        {
            ((System.Windows.Forms.Control)(o)).ResumeLayout(s);
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void PerformControlLayout(object o)
        {
            ((System.Windows.Forms.Control)(o)).PerformLayout();
        }

        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void ResumeFormLayout(object o, bool s)
        {
            ((System.Windows.Forms.Control)(o)).ResumeLayout(s);
        }

        /// <summary>
        /// Lays out the whole form after both group boxes have been laid out.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static void PerformFormLayout(object o)
        {
            ((System.Windows.Forms.Control)(o)).PerformLayout();
        }
    }
}

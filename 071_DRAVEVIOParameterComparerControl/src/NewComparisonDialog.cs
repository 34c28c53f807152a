/*
 * A modal dialog where the user picks a loader type and a URL for a source and for a target, then
 * loads both before it closes. The constructor fills both combo boxes from the loaders of type T
 * found in the Autofac scope that carry a UrlSelectorAttribute. The browse buttons open that
 * attribute's selector to fill the text boxes, and the Compare button is enabled only while both
 * text boxes hold text. On Compare each chosen loader is resolved again by exact type and loaded.
 * A failure sets DialogResult to Retry, which OnClosing cancels so the dialog stays open; only
 * when both loads succeed are the providers and URLs published.
 */
using DRAVEVIO.DriveStartup.Parameters;
using DRAVEVIO.DS.DriveStartup.Core.Api;
using Autofac;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls;

// $CLOVER:IGNORE-FROM-HERE

namespace DRAVEVIO.ParameterComparer.Controls
{
    /// <summary>
    /// Form used by the user to start a new comparison. The dialog is typed since initialization logic depends on the
    /// "driver" being used.
    /// </summary>
    /// <typeparam name="T">Type of url selectors that should be shown in this dialog</typeparam>
    public class NewComparisonDialog<T> : DRAVEVIO.DriveStartup.Forms.ScalableForm
        where T : IParameterLoader
    {
        #region Properties

        /// <summary>
        /// true if the multi select option should be used or not
        /// </summary>
        [DefaultValue(true)]
        public bool MultiSelect { get; set; } = true;

        /// <summary>
        /// Sets the selected index of the source type selection and locks the selection.
        /// </summary>
        public int SourceCboSelectedIndex { set { cboSourceType.SelectedIndex = value; cboSourceType.Enabled = false; } }

        /// <summary>
        /// Typed list selector obtained from the dialog. The url in <see cref="SourceProvider"/> may or may not exist.
        /// </summary>
        public T SourceProvider
        {
            get
            {
                return mSource;
            }
            protected set
            {
                mSource = value;
            }
        }

        /// <summary>
        /// The title of the panel displaying controls for selecting source
        /// </summary>
        public string SourceTitle
        {
            get { return lblSource.Text; }
            set { lblSource.Text = value; }
        }

        /// <summary>
        /// The URL of the source provider in the dialog
        /// </summary>
        public string SourceUrl { get; private set; }

        /// <summary>
        /// Sets the selected index of the target type selection and locks the selection.
        /// </summary>
        public int TargetCboSelectedIndex { set { cboTargetType.SelectedIndex = value; cboTargetType.Enabled = false; } }

        /// <summary>
        /// Typed list selector obtained from the dialog. The url in <see cref="TargetProvider"/> may or may not exist.
        /// </summary>
        public T TargetProvider
        {
            get
            {
                return mTarget;
            }
            protected set
            {
                mTarget = value;
            }
        }


        /// <summary>
        /// The title of the panel displaying controls for selecting target.
        /// </summary>
        public string TargetTitle
        {
            get { return lblTarget.Text; }
            set { lblTarget.Text = value; }
        }

        /// <summary>
        /// The URL of the target provider in the dialog
        /// </summary>
        public string TargetUrl { get; private set; }
        /// <summary>
        /// The dialog title.
        /// </summary>
        public string Title
        {
            get { return Text; }
            set { Text = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Offers each registered loader that names its URL selector in both type lists.
        /// </summary>
        public NewComparisonDialog(ILifetimeScope container)
        {
            InitializeComponent();
            this.container = container;
            // Resolving IEnumerable<T> yields every registered T. Loaders without a
            // UrlSelectorAttribute (inherited ones count) are skipped, so every combo item can
            // supply a selector type.
            foreach (var loader in container.Resolve<IEnumerable<T>>())
            {
                var attribute = loader.GetType().GetCustomAttributes(typeof(UrlSelectorAttribute), true).OfType<UrlSelectorAttribute>().FirstOrDefault();
                if (attribute == null) { continue; }
                // Both lists get items in the same order, so one index means the same loader type
                // in both, which SourceCboSelectedIndex and TargetCboSelectedIndex rely on.
                cboSourceType.Items.Add(new ComboBoxItem(loader.GetType(), attribute));
                cboTargetType.Items.Add(new ComboBoxItem(loader.GetType(), attribute));
            }
            // With no qualifying loader both lists stay empty and nothing is selected. Setting
            // index 0 raises SelectedIndexChanged, which sets up and clears both text boxes.
            if (cboSourceType.Items.Count > 0)
            {
                cboSourceType.SelectedIndex = 0;
                cboTargetType.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Keeps the dialog open when loading failed and the user should try again.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Retry is set by btnCompare_Click after a failed load. Cancelling the close here
            // keeps the dialog open so the user can correct the URL.
            if (DialogResult == DialogResult.Retry)
            {
                e.Cancel = true;
            }
            base.OnClosing(e);
        }

        /// <summary>
        /// Updates the state of the compare button when the visibility of the form changes.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            // Runs after the base call so the Compare button matches any text set before the
            // dialog was shown. Later edits reach the same check through TextChanged.
            ValidateButtonState(this, e);
        }

        private void btnCompare_Click(object sender, EventArgs eventArgs)
        {
            T source, target;
            try
            {
                var cbi = cboSourceType.SelectedItem as ComboBoxItem;
                var type = cbi.ParameterSourceType;
                // A fresh enumeration is resolved and the instance whose runtime type equals the
                // selected type is picked. Any exception in this block, from the lookup or from
                // Load, goes to the catch below.
                source = container.Resolve<IEnumerable<T>>().Where(x => x.GetType() == type).SingleOrDefault();
                source.Load(txtSource.Text);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Resources.ParameterComparer.Strings.UnableToLoadInputFile, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Retry keeps the dialog open through OnClosing, and the return skips the target
                // load entirely.
                DialogResult = DialogResult.Retry;
                return;
            }

            // The target is tried only after the source loaded. If it fails, SourceProvider is
            // still left unassigned.
            try
            {
                var cbi = cboTargetType.SelectedItem as ComboBoxItem;
                var type = cbi.ParameterSourceType;
                target = container.Resolve<IEnumerable<T>>().Where(x => x.GetType() == type).SingleOrDefault();
                target.Load(txtTarget.Text);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, Resources.ParameterComparer.Strings.UnableToLoadInputFile, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                DialogResult = DialogResult.Retry;
                return;
            }
            // The results are published only here, after both loads succeeded. The URLs are the
            // text box contents at the time of the click.
            SourceProvider = source;
            TargetProvider = target;
            SourceUrl = txtSource.Text;
            TargetUrl = txtTarget.Text;
            DialogResult = DialogResult.OK;
        }

        private void btnSourceBrowse_Click(object sender, EventArgs e)
        {
            var cbi = cboSourceType.SelectedItem as ComboBoxItem;
            // The selector comes from the SelectorType named in the chosen loader's attribute, and
            // the scope then fills its unset properties. The text box changes only when the
            // selector reports OK, and that change rechecks the Compare button through
            // TextChanged.
            var urlSelector = (IUrlSelector)container.DynamicResolve(cbi.SelectorType);
            container.InjectUnsetProperties(urlSelector);
            if (urlSelector == null) { return; }
            urlSelector.MultiSelect = MultiSelect;
            if (urlSelector.Display() != DialogResult.OK) { return; }
            txtSource.Text = urlSelector.Url;
        }

        private void btnTargetBrowse_Click(object sender, EventArgs e)
        {
            var cbi = cboTargetType.SelectedItem as ComboBoxItem;
            // Mirrors btnSourceBrowse_Click for the target side.
            var urlSelector = (IUrlSelector)container.DynamicResolve(cbi.SelectorType);
            container.InjectUnsetProperties(urlSelector);
            if (urlSelector == null) { return; }
            urlSelector.MultiSelect = MultiSelect;
            if (urlSelector.Display() != DialogResult.OK) { return; }
            txtTarget.Text = urlSelector.Url;
        }

        private void cboSourceType_SelectedIndexToggle(object sender, EventArgs e)
        {
            // A URL picked for one loader type is cleared when the type changes. When the
            // attribute disallows typing, the box is disabled and the URL can only come from
            // browsing. Clearing the text also disables Compare.
            var cbi = cboSourceType.SelectedItem as ComboBoxItem;
            txtSource.Enabled = cbi.UrlTbxEnabled;
            txtSource.Text = string.Empty;
        }

        private void cboTargetType_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Mirrors the source handler for the target side.
            var cbi = cboTargetType.SelectedItem as ComboBoxItem;
            txtTarget.Enabled = cbi.UrlTbxEnabled;

            txtTarget.Text = string.Empty;
        }

        private void NewComparisonDialog_Load(object sender, EventArgs e) { }

        private void ValidateButtonState(object c, EventArgs e)
        {
            // Handles TextChanged for both text boxes and is also called from OnVisibleChanged.
            // Only null or empty counts as missing, so a single space enables Compare.
            btnCompare.Enabled = !string.IsNullOrEmpty(txtSource.Text) && !string.IsNullOrEmpty(txtTarget.Text);
        }

        #endregion
        #region Supporting Types

        /// <summary>
        /// Pairs a loader type with the data from its UrlSelectorAttribute. ToString returns the
        /// description so the combo boxes show it as the item text.
        /// </summary>
        protected class ComboBoxItem
        {
            public ComboBoxItem(Type parameterSourceType, UrlSelectorAttribute selector)
            {
                Name = selector.Description;
                ParameterSourceType = parameterSourceType;
                SelectorType = selector.SelectorType;
                UrlTbxEnabled = selector.UrlEnabled;
            }

            public string Name { get; private set; }

            public Type ParameterSourceType { get; private set; }

            public Type SelectorType { get; private set; }

            public bool UrlTbxEnabled { get; private set; }

            public override string ToString()
            {
                return Name;
            }
        }

        #endregion

        #region private methods

        protected override void Dispose(bool disposing)
        {
            // Components are released only when disposing is true, that is when called through
            // Dispose rather than from a finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Provides designer operability support.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblSource = new DRAVEVIO.DriveStartup.Forms.Label();
            this.lblTarget = new DRAVEVIO.DriveStartup.Forms.Label();
            this.panel3 = new DRAVEVIO.DriveStartup.Forms.Panel();
            this.btnCompare = new DRAVEVIO.DriveStartup.Forms.Button();
            this.btnCancel = new DRAVEVIO.DriveStartup.Forms.Button();
            this.cboSourceType = new DRAVEVIO.DriveStartup.Forms.ComboBox();
            this.cboTargetType = new DRAVEVIO.DriveStartup.Forms.ComboBox();
            this.txtSource = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.btnSourceBrowse = new DRAVEVIO.DriveStartup.Forms.Button();
            this.btnTargetBrowse = new DRAVEVIO.DriveStartup.Forms.Button();
            this.txtTarget = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this.SuspendLayout();
            //
            // lblSource
            //
            this.lblSource.AutoSize = true;
            this.lblSource.Location = new System.Drawing.Point(12, 9);
            this.lblSource.Name = "lblSource";
            this.lblSource.Size = new System.Drawing.Size(44, 13);
            this.lblSource.TabIndex = 0;
            this.lblSource.Text = "Source";
            //
            // lblTarget
            //
            this.lblTarget.AutoSize = true;
            this.lblTarget.Location = new System.Drawing.Point(12, 65);
            this.lblTarget.Name = "lblTarget";
            this.lblTarget.Size = new System.Drawing.Size(41, 13);
            this.lblTarget.TabIndex = 1;
            this.lblTarget.Text = "Target";
            //
            // panel3
            //
            this.panel3.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel3.BackColor = System.Drawing.SystemColors.ControlDark;
            this.panel3.Location = new System.Drawing.Point(12, 129);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(567, 1);
            this.panel3.TabIndex = 5;
            //
            // btnCompare
            //
            this.btnCompare.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCompare.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnCompare.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCompare.Location = new System.Drawing.Point(425, 138);
            this.btnCompare.Name = "btnCompare";
            this.btnCompare.Size = new System.Drawing.Size(75, 23);
            this.btnCompare.TabIndex = 0;
            this.btnCompare.Text = "Compare";
            this.btnCompare.UseVisualStyleBackColor = true;
            this.btnCompare.Click += new System.EventHandler(this.btnCompare_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.Location = new System.Drawing.Point(506, 138);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(72, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // cboSourceType
            //
            this.cboSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSourceType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboSourceType.FormattingEnabled = true;
            this.cboSourceType.Location = new System.Drawing.Point(412, 27);
            this.cboSourceType.Name = "cboSourceType";
            this.cboSourceType.Size = new System.Drawing.Size(166, 21);
            this.cboSourceType.TabIndex = 6;
            this.cboSourceType.SelectedIndexChanged += new System.EventHandler(this.cboSourceType_SelectedIndexToggle);
            //
            // cboTargetType
            //
            this.cboTargetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboTargetType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.cboTargetType.FormattingEnabled = true;
            this.cboTargetType.Location = new System.Drawing.Point(412, 83);
            this.cboTargetType.Name = "cboTargetType";
            this.cboTargetType.Size = new System.Drawing.Size(166, 21);
            this.cboTargetType.TabIndex = 7;
            this.cboTargetType.SelectedIndexChanged += new System.EventHandler(this.cboTargetType_SelectedIndexChanged);
            //
            // txtSource
            //
            this.txtSource.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSource.Location = new System.Drawing.Point(12, 28);
            this.txtSource.Name = "txtSource";
            this.txtSource.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.txtSource.Size = new System.Drawing.Size(350, 20);
            this.txtSource.TabIndex = 8;
            this.txtSource.TextChanged += new System.EventHandler(this.ValidateButtonState);
            //
            // btnSourceBrowse
            //
            this.btnSourceBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSourceBrowse.Location = new System.Drawing.Point(370, 25);
            this.btnSourceBrowse.Name = "btnSourceBrowse";
            this.btnSourceBrowse.Size = new System.Drawing.Size(34, 23);
            this.btnSourceBrowse.TabIndex = 9;
            this.btnSourceBrowse.Text = "...";
            this.btnSourceBrowse.UseVisualStyleBackColor = true;
            this.btnSourceBrowse.Click += new System.EventHandler(this.btnSourceBrowse_Click);
            //
            // btnTargetBrowse
            //
            this.btnTargetBrowse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnTargetBrowse.Location = new System.Drawing.Point(370, 81);
            this.btnTargetBrowse.Name = "btnTargetBrowse";
            this.btnTargetBrowse.Size = new System.Drawing.Size(34, 23);
            this.btnTargetBrowse.TabIndex = 11;
            this.btnTargetBrowse.Text = "...";
            this.btnTargetBrowse.UseVisualStyleBackColor = true;
            this.btnTargetBrowse.Click += new System.EventHandler(this.btnTargetBrowse_Click);
            //
            // txtTarget
            //
            this.txtTarget.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtTarget.Location = new System.Drawing.Point(12, 84);
            this.txtTarget.Name = "txtTarget";
            this.txtTarget.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this.txtTarget.Size = new System.Drawing.Size(350, 20);
            this.txtTarget.TabIndex = 10;
            this.txtTarget.TextChanged += new System.EventHandler(this.ValidateButtonState);
            //
            // NewComparisonDialog
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(590, 168);
            this.Controls.Add(this.btnTargetBrowse);
            this.Controls.Add(this.txtTarget);
            this.Controls.Add(this.btnSourceBrowse);
            this.Controls.Add(this.txtSource);
            this.Controls.Add(this.cboTargetType);
            this.Controls.Add(this.cboSourceType);
            this.Controls.Add(this.btnCompare);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.lblTarget);
            this.Controls.Add(this.lblSource);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "NewComparisonDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "New Comparison";
            this.Load += new System.EventHandler(this.NewComparisonDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Private Data

        protected DRAVEVIO.DriveStartup.Forms.Label lblSource;
        protected DRAVEVIO.DriveStartup.Forms.Label lblTarget;
        protected DRAVEVIO.DriveStartup.Forms.Button btnCompare;
        protected DRAVEVIO.DriveStartup.Forms.Button btnCancel;
        /// <summary>
        /// Protected so derived dialogs can reach the type lists. The index setters above also
        /// disable these lists.
        /// </summary>
        protected DRAVEVIO.DriveStartup.Forms.ComboBox cboSourceType;
        protected DRAVEVIO.DriveStartup.Forms.ComboBox cboTargetType;
        protected DRAVEVIO.DriveStartup.Forms.TextBox txtSource;
        protected DRAVEVIO.DriveStartup.Forms.Button btnSourceBrowse;
        protected DRAVEVIO.DriveStartup.Forms.Button btnTargetBrowse;
        protected DRAVEVIO.DriveStartup.Forms.TextBox txtTarget;
        /// <summary>
        /// The scope is kept because loaders are resolved again on each Compare click and selectors
        /// on each browse click.
        /// </summary>
        private ILifetimeScope container;
        /// <summary>
        /// These stay at default(T) until a Compare click has loaded both sides.
        /// </summary>
        private T mSource, mTarget;
        private System.ComponentModel.IContainer components;
        private DRAVEVIO.DriveStartup.Forms.Panel panel3;
        #endregion
    }
}

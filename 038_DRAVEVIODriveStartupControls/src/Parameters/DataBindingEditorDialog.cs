/*
 * Shows a dialog where a databinding expression is typed into a text box or filled by picking one
 * parameter in an embedded parameter browser. The constructor builds the controls, wires a
 * ParameterBrowserPresenter to the browser and the given group browser, and puts the incoming
 * expression in the text box. Each parameter selection then replaces that text with the
 * parameter's unified address. Showing the dialog starts the presenter, and each close attempt
 * first asks the presenter whether browsing must be cancelled. The button that started the close
 * is kept across these steps, so the caller reads it as the DialogResult.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Controls.Api.Parameters;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.DriveConnectivity;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Utils;
using TextBox = DRAVEVIO.DriveStartup.Forms.TextBox;
using Label = DRAVEVIO.DriveStartup.Forms.Label;
using Button = DRAVEVIO.DriveStartup.Forms.Button;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary>
    /// The data binding editor dialog.
    /// </summary>
    public class DataBindingEditorDialog : ScalableForm, IComponentTextInitialization
    {
        #region Fields

        /// <summary>
        /// Owned by the dialog: created in the constructor, then disposed and cleared in Dispose.
        /// </summary>
        private ParameterBrowserPresenter presenter;
        /// <summary>
        /// Last non-None DialogResult seen while closing. It is reset to None on each showing and
        /// copied back into DialogResult in OnClosed.
        /// </summary>
        private DialogResult selectedDialogButton;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// The constructor.
        /// </summary>
        /// <param name="groupBrowser">The group browser.</param>
        /// <param name="databinding">The databinding expression.</param>
        /// <param name="loggerManager">The logger manager.</param>
        public DataBindingEditorDialog(IGroupBrowser groupBrowser, string databinding, IDSLoggerManager loggerManager)
        {
            InitializeComponent();
            InitializeComponentText();

            // The presenter needs the browser built by InitializeComponent, so it comes after it.
            // The handler is attached and multi-selection is turned off before the browser is
            // initialized, and ParameterSelected reads only the first selected parameter.
            presenter = new ParameterBrowserPresenter(groupBrowser, parameterBrowser, loggerManager);
            presenter.ParamterSelected += ParameterSelected;
            parameterBrowser.EnableMultiSelection = false;
            parameterBrowser.Initialize(presenter);
            // Set last, so the dialog opens showing the caller's expression until a parameter is
            // picked.
            SelectedDatabinding = databinding; 
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the selected databinding.
        /// </summary>
        /// <value>
        /// The selected databinding.
        /// </value>
        public virtual string SelectedDatabinding
        {
            // Reads the text box directly, so hand-typed text is returned as well as picked
            // addresses.
            get => databindingTextBox.Text;
            private set => databindingTextBox.Text = value;
        }

        #endregion Properties

        #region Methods


        /// <summary>
        /// Initialize component text and tip
        /// </summary>
        public virtual void InitializeComponentText()
        {
            // Once the form is disposed, this returns without touching any control.
            if (IsDisposed)
            {
                return;
            }

            // The title and the label share one key, and these translations replace the designer's
            // default texts.
            Text = Translator.Translate("dlgDBExpression");
            okButton.Text = Translator.Translate("BtnOK");
            cancelButton.Text = Translator.Translate("BtnCancel");
            databindingLabel.Text = Translator.Translate("dlgDBExpression");
            groupBox.Text = Translator.Translate("cmnLoadParam");
        }


        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.Windows.Forms.Form" /> and optionally releases unmanaged resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
            }

            // Runs whether or not disposing is true. Clearing the field makes a repeated Dispose
            // skip the presenter.
            presenter?.Dispose();
            presenter = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Closed" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnClosed(EventArgs e)
        {
            // Writes back the result recorded in OnClosing, so the caller sees the last button
            // pressed, or None if no button was recorded since the dialog was shown.
            DialogResult = selectedDialogButton;
            base.OnClosed(e);
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Closing" /> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.ComponentModel.CancelEventArgs" /> that contains the event data.</param>
        protected override void OnClosing(CancelEventArgs e)
        {
            base.OnClosing(e);

            if (DialogResult != DialogResult.None)
            {
                // Each closing attempt that carries a button records it: if CancelBrowsing vetoes the
                // close, a later attempt without a button keeps the earlier OK or Cancel result, while
                // a later button press replaces it.
                selectedDialogButton = DialogResult;
            }

            // When CancelBrowsing returns true, the dialog stays open.
            e.Cancel = presenter.CancelBrowsing();
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Form.Shown" /> event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // Resetting this stops a dialog shown again from reporting the result of an earlier
            // showing.
            selectedDialogButton = DialogResult.None;
            presenter.Initialize(null); 
        }


        /// <summary>
        /// Executed when parameter is selected
        /// </summary>
        protected virtual void ParameterSelected(object sender, EventArgs e)
        {
            // Overwrites the text box, including any manual edits, with the selected parameter's
            // address in unified form.
            SelectedDatabinding = parameterBrowser.SelectedParameters[0].Address.UnifiedForm;
        }


        #region InitializeComponent

        /// <summary>
        /// Builds the designer layout. OK and Cancel carry DialogResult values, so pressing either
        /// starts a close whose result OnClosing records.
        /// </summary>
        private void InitializeComponent()
        {
            okButton = new Button();
            cancelButton = new Button();
            databindingLabel = new Label();
            databindingTextBox = new TextBox();
            groupBox = new DRAVEVIO.DriveStartup.Forms.GroupBox();
            parameterBrowser = new ParameterBrowser();
            groupBox.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox
            // 
            groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupBox.Controls.Add(parameterBrowser);
            groupBox.Location = new System.Drawing.Point(12, 43);
            groupBox.Name = "cmnLoadParam";
            groupBox.Size = new System.Drawing.Size(350, 292);
            groupBox.TabIndex = 5;
            groupBox.TabStop = false;
            groupBox.Text = "Please select from the list below specific motor data items to be loaded";
            // 
            // parameterBrowser
            // 
            parameterBrowser.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            parameterBrowser.Location = new System.Drawing.Point(3, 16);
            parameterBrowser.Name = "parameterBrowser";
            parameterBrowser.Size = new System.Drawing.Size(344, 273);
            parameterBrowser.TabIndex = 4;
            // 
            // okButton
            // 
            okButton.Anchor = AnchorStyles.Bottom;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new System.Drawing.Point(72, 341);
            okButton.Name = "BtnOK";
            okButton.Size = new System.Drawing.Size(110, 23);
            okButton.TabIndex = 0;
            okButton.Text = "OK";
            okButton.UseVisualStyleBackColor = true;
            // 
            // cancelButton
            // 
            cancelButton.Anchor = AnchorStyles.Bottom;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(190, 341);
            cancelButton.Name = "BtnCancel";
            cancelButton.Size = new System.Drawing.Size(110, 23);
            cancelButton.TabIndex = 1;
            cancelButton.Text = "Cancel";
            cancelButton.UseVisualStyleBackColor = true;
            // 
            // databindingLabel
            // 
            databindingLabel.AutoSize = true;
            databindingLabel.Location = new System.Drawing.Point(12, 9);
            databindingLabel.Name = "databindingLabel";
            databindingLabel.Size = new System.Drawing.Size(64, 13);
            databindingLabel.TabIndex = 2;
            databindingLabel.Text = "Databinding";
            // 
            // databindingTextBox
            // 
            databindingTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            databindingTextBox.Location = new System.Drawing.Point(82, 6);
            databindingTextBox.Name = "databindingTextBox";
            databindingTextBox.Size = new System.Drawing.Size(280, 20);
            databindingTextBox.TabIndex = 3;
            // 
            // DataBindingEditorDialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(374, 376);
            Controls.Add(groupBox);
            Controls.Add(databindingTextBox);
            Controls.Add(databindingLabel);
            Controls.Add(cancelButton);
            Controls.Add(okButton);
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            Name = "DataBindingEditorDialog";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Databinding";
            groupBox.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region Fields
        private DRAVEVIO.DriveStartup.Forms.GroupBox groupBox;
        private Button okButton;
        private Button cancelButton;
        private Label databindingLabel;
        private TextBox databindingTextBox;
        private ParameterBrowser parameterBrowser;
        private IContainer components; 
        #endregion

        #endregion Methods
    }
}

/*
 * A dialog for typing a new value for one parameter and writing it. The constructor builds the
 * controls, translates their labels and subscribes to the language-changed event. It then puts the
 * parameter's relative address in the title and name label, seeds the text box, and hands the
 * parameter to the properties box. Write assigns the typed text to the parameter, and the button's
 * OK result closes a modal dialog. Escape cancels, and Dispose drops the language subscription.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.DriveConnectivity.Api.Parameters;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using Microsoft.Practices.Prism.PubSubEvents;

namespace DRAVEVIO.DriveStartup.Controls.Parameters
{
    /// <summary> The write parameter value form. </summary>
    public class WriteParameterValueForm : Forms.ScalableForm, IComponentTextInitialization
    {
        /// <summary> The parameter. </summary>
        private readonly IParameter _parameter;

        /// <summary> The application language changed event. </summary>
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;

        private System.ComponentModel.IContainer components;
        private Forms.Button nfBtnWrite;
        private Forms.TextBox nfTextBox;
        private Forms.Label nfLabelDefaultValue;
        private ParameterPropertiesBox parameterPropertiesBox;
        private Forms.Label nfLabelParameterName;
        private Forms.Label nfLabelParameterDefaultValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="WriteParameterValueForm"/> class.
        /// </summary>
        /// <param name="parameter"> The parameter. </param>
        /// <param name="applicationLanguageChangedEvent"> The application language changed event. </param>
        public WriteParameterValueForm(IParameter parameter, ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
            InitializeComponent();
            InitializeComponentText();
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;
            _parameter = parameter;

            //Event handling for localization
            _applicationLanguageChangedEvent.Subscribe(ChangeTexts, ThreadOption.UIThread, true);

            // The title is composed only here, so a later language change re-translates the labels
            // and button but not the title.
            SetDefaultWriteValue(parameter);

            // An uninitialized parameter shows its DefaultValue string instead of its current
            // Value.
            nfTextBox.Text = parameter.ValueInitialized ? parameter.Value.ToString() : parameter.DefaultValue;

            parameterPropertiesBox.Parameter = parameter;
        }

        /// <summary> Initializes the component text. </summary>
        public virtual void InitializeComponentText()
        {
            // Language changes also call this method, so the guard skips setting texts once the
            // form is disposed.
            if (!IsDisposed)
            {
                nfLabelParameterName.Text = nameof(ResourceString.LABEL_PARAMETER_NAME).Translate();
                nfLabelDefaultValue.Text = nameof(ResourceString.LABEL_DEFAULT_VALUE).Translate();
                nfBtnWrite.Text = nameof(ResourceString.BTN_WRITE).Translate();
            }
        }

        /// <summary>
        /// Wired to KeyUp rather than KeyDown, and KeyPreview lets the form see the key before the
        /// focused text box does.
        /// </summary>
        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// Writes button click event.
        /// </summary>
        /// <param name="sender"> Source of the event. </param>
        /// <param name="e"> Event being handled. </param>
        private void OnWriteBtnClick(object sender, EventArgs e)
        {
            // The raw text is assigned without any parsing here, so what is accepted or rejected
            // is up to the parameter's Value setter.
            _parameter.Value = nfTextBox.Text;
        }

        /// <summary>
        /// Sets default write value.
        /// </summary>
        /// <param name="parameter"> The parameter. </param>
        private void SetDefaultWriteValue(IParameter parameter)
        {
            // The relative address appears twice, for example "{translated title} {address}" in
            // the caption and the bare address in the name label.
            string address = parameter.Address.RelativeAddress;
            Text = string.Format(
                "{0} {1}", nameof(ResourceString.FRM_WRITE_PARAMETER_VALUE).Translate(), address);
            nfLabelParameterDefaultValue.Text = address;
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Windows.Forms.Form and
        /// optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"> true to release both managed and unmanaged resources;
        /// false to release only unmanaged resources. </param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing first means no language-changed callback can reach the form after its
            // controls are disposed.
            if (disposing)
                _applicationLanguageChangedEvent?.Unsubscribe(ChangeTexts);
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout set here runs before InitializeComponentText, which overwrites the button and
        /// label texts with translated ones.
        /// </summary>
        private void InitializeComponent()
        {
            nfBtnWrite = new Forms.Button();
            nfTextBox = new Forms.TextBox();
            nfLabelDefaultValue = new Forms.Label();
            parameterPropertiesBox = new ParameterPropertiesBox();
            nfLabelParameterName = new Forms.Label();
            nfLabelParameterDefaultValue = new Forms.Label();
            SuspendLayout();
            // 
            // nfBtnWrite
            // 
            nfBtnWrite.Anchor = AnchorStyles.Bottom;
            nfBtnWrite.DialogResult = DialogResult.OK;
            nfBtnWrite.FlatStyle = FlatStyle.Flat;
            nfBtnWrite.Location = new Point(104, 252);
            nfBtnWrite.Name = "nfBtnWrite";
            nfBtnWrite.Size = new Size(75, 23);
            nfBtnWrite.TabIndex = 0;
            nfBtnWrite.Text = "Write";
            nfBtnWrite.UseVisualStyleBackColor = true;
            nfBtnWrite.Click += OnWriteBtnClick;
            // 
            // nfTextBox
            // 
            nfTextBox.BorderStyle = BorderStyle.FixedSingle;
            nfTextBox.Location = new Point(69, 38);
            nfTextBox.Name = "nfTextBox";
            nfTextBox.ReadOnlyBackColor = Color.WhiteSmoke;
            nfTextBox.Size = new Size(201, 20);
            nfTextBox.TabIndex = 1;
            // 
            // nfLabelDefaultValue
            // 
            nfLabelDefaultValue.AutoSize = true;
            nfLabelDefaultValue.DisabledColor = null;
            nfLabelDefaultValue.Location = new Point(12, 40);
            nfLabelDefaultValue.Name = "nfLabelDefaultValue";
            nfLabelDefaultValue.Size = new Size(40, 13);
            nfLabelDefaultValue.TabIndex = 2;
            nfLabelDefaultValue.Text = "Value";
            // 
            // parameterPropertiesBox
            // 
            parameterPropertiesBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            parameterPropertiesBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            parameterPropertiesBox.DisplayFormat = "{0}";
            parameterPropertiesBox.Location = new Point(6, 71);
            parameterPropertiesBox.Name = "parameterPropertiesBox";
            parameterPropertiesBox.Size = new Size(264, 156);
            parameterPropertiesBox.TabIndex = 20;
            // 
            // nfLabelParameterName
            // 
            nfLabelParameterName.AutoSize = true;
            nfLabelParameterName.DisabledColor = null;
            nfLabelParameterName.Location = new Point(12, 9);
            nfLabelParameterName.Name = "nfLabelParameterName";
            nfLabelParameterName.Size = new Size(51, 13);
            nfLabelParameterName.TabIndex = 21;
            nfLabelParameterName.Text = "Parameter";
            // 
            // nfLabelParameterDefaultValue
            // 
            nfLabelParameterDefaultValue.AutoSize = true;
            nfLabelParameterDefaultValue.DisabledColor = null;
            nfLabelParameterDefaultValue.Location = new Point(66, 9);
            nfLabelParameterDefaultValue.Name = "nfLabelParameterDefaultValue";
            nfLabelParameterDefaultValue.Size = new Size(19, 13);
            nfLabelParameterDefaultValue.TabIndex = 22;
            nfLabelParameterDefaultValue.Text = "-";
            // 
            // WriteParameterValueForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(282, 281);
            Controls.Add(nfLabelParameterDefaultValue);
            Controls.Add(nfLabelParameterName);
            Controls.Add(parameterPropertiesBox);
            Controls.Add(nfBtnWrite);
            Controls.Add(nfLabelDefaultValue);
            Controls.Add(nfTextBox);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            KeyPreview = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "WriteParameterValueForm";
            ShowInTaskbar = false;
            KeyUp += OnKeyDown;
            ResumeLayout(false);
            PerformLayout();
        }

        private void ChangeTexts(ApplicationLanguageChangedEventArgument s)
        {
            InitializeComponentText();
            // After its own labels, every nested control implementing the same interface is asked
            // to re-translate itself.
            foreach (IComponentTextInitialization item in this.GetAllSubControls<IComponentTextInitialization>())
            {
                item.InitializeComponentText();
            }
        }
    }
}

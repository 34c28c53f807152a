/*
 * A dockable bottom-area script console: text typed in the input box is evaluated and echoed, with
 * its result, into a read-only output box above it. Evaluation uses the evaluator captured from
 * the current wizard step by OnChangeStep, or the injected one when none was captured, and the
 * current step prepares it before each run. Each submitted line goes onto a stack so the Up key
 * can recall it, newest first. Captions are translated at construction and again on every
 * language-changed event, which also re-translates nested controls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Controls.Api.Common;
using DRAVEVIO.DriveStartup.Forms;
using DRAVEVIO.DriveStartup.ResourcesLib.Languages;
using DRAVEVIO.DriveStartup.Services.Api;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.DriveStartup.WizardEngine;
using DRAVEVIO.DriveStartup.WizardEngine.Steps;
using Microsoft.Practices.Prism.PubSubEvents;
using Button = DRAVEVIO.DriveStartup.Forms.Button;
using TextBox = DRAVEVIO.DriveStartup.Forms.TextBox;
using SplitContainer = DRAVEVIO.DriveStartup.Forms.SplitContainer;

namespace DRAVEVIO.DriveStartup.Controls.Views
{
    public class ScriptConsoleDialog : ScalableForm, IWizardView, IComponentTextInitialization
    {
        /// <summary>
        /// Submitted inputs, most recent on top; 15 is only the initial capacity, not a limit, and
        /// popping removes an entry so each line is recalled once.
        /// </summary>
        private readonly Stack<string> _history;

        private readonly IExpressionEvaluator _mExpressionEvaluator;
        private readonly INavigationService _mNavigationService;
        private readonly ApplicationLanguageChangedEvent _applicationLanguageChangedEvent;
        /// <summary>
        /// Null until OnChangeStep finds a current step with an evaluator; while null,
        /// EvaluatorTextBox falls back to _mExpressionEvaluator.
        /// </summary>
        private IExpressionEvaluator _textBoxEvaluator;

        private System.ComponentModel.IContainer components;
        private Button _btnCompute;
        private TextBox _outputTxtBox;
        private TextBox _inputTxtBox;
        private SplitContainer _splitContainerInfoInput;

        public ScriptConsoleDialog(IExpressionEvaluator evaluator, INavigationService navigationService, ApplicationLanguageChangedEvent applicationLanguageChangedEvent)
        {
            _history = new Stack<string>(15);
            _mExpressionEvaluator = evaluator;
            _mNavigationService = navigationService;
            _applicationLanguageChangedEvent = applicationLanguageChangedEvent;

            InitializeComponent();

            InitializeComponentText();
            // Handler runs on the UI thread, and the true argument makes the event hold a strong
            // reference to this dialog.
            _applicationLanguageChangedEvent.Subscribe(ApplicationLanguageChanged, ThreadOption.UIThread, true);
            _inputTxtBox.Focus();
        }

        public void InitializeComponentText()
        {
            // The language event can fire after the form is disposed, when its controls must not
            // be touched.
            if (IsDisposed)
            {
                return;
            }
            Text = Translator.Translate("Script console");
            _btnCompute.Text = Translator.Translate("Compute");
        }

        private IExpressionEvaluator EvaluatorTextBox => _textBoxEvaluator ?? _mExpressionEvaluator;

        private void onBtnComputeClick(object sender, EventArgs e)
        {
            // Pushed before evaluation, so failing inputs can be recalled as well.
            _history.Push(_inputTxtBox.Text);
            _outputTxtBox.AppendText($"> {_inputTxtBox.Text}{Environment.NewLine}");
            try
            {
                var wizardStep = _mNavigationService.CurrentStep;

                if (wizardStep != null)
                {
                    // The step prepares the same evaluator instance that is used on the next line.
                    wizardStep.PrepareEvaluation(EvaluatorTextBox);
                }

                var result = EvaluatorTextBox.Eval<object>(_inputTxtBox.Text);

                if (result != null)
                {
                    // A multi-line result such as "a\nb" is written as two output lines.
                    var lines = result.ToString().Split('\n');
                    foreach (var line in lines)
                    {
                        _outputTxtBox.AppendText($"{line}{Environment.NewLine}");
                    }
                    // Only a non-null result clears the input; after a null result or an exception
                    // the text stays for editing.
                    _inputTxtBox.Clear();
                }
            }
            catch (Exception expression)
            {
                _outputTxtBox.AppendText($"[Error evaluating expression: {expression.Message}{Environment.NewLine}");
            }
        }

        private void onHistoryDisplayKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    // Enter behaves exactly like pressing Compute.
                    onBtnComputeClick(sender, e);
                    break;
                case Keys.Up:
                    onUpArrowKeyPressed();
                    break;
                case Keys.Escape:
                    onEscapeKeyPressed();
                    break;
            }
        }

        private void onEscapeKeyPressed()
        {
            _inputTxtBox.Text = string.Empty;
        }

        private void onUpArrowKeyPressed()
        {
            if (_history.Count > 0)
            {
                _inputTxtBox.Text = _history.Pop();
                _inputTxtBox.SelectionStart = _outputTxtBox.Text.Length + 1;
            }
        }

        public ViewArea Area => ViewArea.Bottom;

        public Control Control => this;

        public void Focus()
        {
            _inputTxtBox.Focus();
        }

        public string DisplayCondition => string.Empty;

        public bool Dockable => true;

        public void OnChangeStep()
        {
            var currentStep = _mNavigationService.CurrentStep;
            // Null when there is no current step, which restores the injected evaluator.
            _textBoxEvaluator = currentStep?.ExpressionEvalutor;
        }

        private void onScriptConsoleDialogLoad(object sender, EventArgs e)
        {
            // Applied on Load, after the designer has set the output box's colors.
            _outputTxtBox.BackColor = System.Drawing.Color.Black;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _splitContainerInfoInput = new SplitContainer();
            _inputTxtBox = new TextBox();
            _outputTxtBox = new TextBox();
            _btnCompute = new Button();
            ((System.ComponentModel.ISupportInitialize)(_splitContainerInfoInput)).BeginInit();
            _splitContainerInfoInput.Panel1.SuspendLayout();
            _splitContainerInfoInput.Panel2.SuspendLayout();
            _splitContainerInfoInput.SuspendLayout();
            SuspendLayout();

            _splitContainerInfoInput.Dock = DockStyle.Fill;
            _splitContainerInfoInput.FixedPanel = FixedPanel.Panel2;
            _splitContainerInfoInput.IsSplitterFixed = true;
            _splitContainerInfoInput.Location = new System.Drawing.Point(0, 0);
            _splitContainerInfoInput.Name = "_splitContainerInfoInput";
            _splitContainerInfoInput.Orientation = Orientation.Horizontal;
            _splitContainerInfoInput.Panel1.BackColor = System.Drawing.Color.Black;
            _splitContainerInfoInput.Panel1.Controls.Add(_inputTxtBox);
            _splitContainerInfoInput.Panel1.Controls.Add(_outputTxtBox);
            _splitContainerInfoInput.Panel2.Controls.Add(_btnCompute);
            _splitContainerInfoInput.Size = new System.Drawing.Size(381, 219);
            _splitContainerInfoInput.SplitterDistance = 184;
            _splitContainerInfoInput.TabIndex = 3;

            _inputTxtBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _inputTxtBox.BackColor = System.Drawing.Color.Black;
            _inputTxtBox.BorderStyle = BorderStyle.FixedSingle;
            _inputTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238))); 
            _inputTxtBox.ForeColor = System.Drawing.Color.White;
            _inputTxtBox.Location = new System.Drawing.Point(0, 159);
            _inputTxtBox.Name = "_inputTxtBox";
            _inputTxtBox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            _inputTxtBox.Size = new System.Drawing.Size(381, 24);
            _inputTxtBox.TabIndex = 2;
            _inputTxtBox.KeyDown += onHistoryDisplayKeyDown;

            _outputTxtBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _outputTxtBox.BackColor = System.Drawing.Color.WhiteSmoke;
            _outputTxtBox.BorderStyle = BorderStyle.None;
            _outputTxtBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            _outputTxtBox.ForeColor = System.Drawing.Color.White;
            _outputTxtBox.Location = new System.Drawing.Point(0, 0);
            _outputTxtBox.Multiline = true;
            _outputTxtBox.Name = "_outputTxtBox";
            _outputTxtBox.ReadOnly = true;
            _outputTxtBox.ReadOnlyBackColor = System.Drawing.Color.Black;
            _outputTxtBox.ScrollBars = ScrollBars.Vertical;
            _outputTxtBox.Size = new System.Drawing.Size(381, 158);
            _outputTxtBox.TabIndex = 1;

            _btnCompute.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnCompute.FlatStyle = FlatStyle.Flat;
            _btnCompute.Location = new System.Drawing.Point(303, 4);
            _btnCompute.Name = "_btnCompute";
            _btnCompute.Size = new System.Drawing.Size(75, 23);
            _btnCompute.TabIndex = 0;
            _btnCompute.Text = "Compute";
            _btnCompute.UseVisualStyleBackColor = true;
            _btnCompute.Click += onBtnComputeClick;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(381, 219);
            Controls.Add(_splitContainerInfoInput);
            Name = "ScriptConsoleDialog";
            StartPosition = FormStartPosition.Manual;
            Text = "Script console";
            Load += onScriptConsoleDialogLoad;

            _splitContainerInfoInput.Panel1.ResumeLayout(false);
            _splitContainerInfoInput.Panel1.PerformLayout();
            _splitContainerInfoInput.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(_splitContainerInfoInput)).EndInit();
            _splitContainerInfoInput.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Re-translates this form, then every nested control implementing
        /// IComponentTextInitialization.
        /// </summary>
        private void ApplicationLanguageChanged(ApplicationLanguageChangedEventArgument argument)
        {
            InitializeComponentText();

            var components = this.GetAllSubControls<IComponentTextInitialization>();
            foreach (IComponentTextInitialization component in components)
            {
                component.InitializeComponentText();
            }
        }
    }
}

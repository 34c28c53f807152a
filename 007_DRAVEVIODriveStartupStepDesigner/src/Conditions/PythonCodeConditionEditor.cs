/*
 * A WinForms control that edits a PythonCodeCondition in place. The constructor builds the layout,
 * loads the condition's expression, description and comment into three controls, and hooks each
 * control's TextChanged so every edit is written straight back to that same condition object. The
 * layout is a horizontal split, with the description field and code editor on top and a multiline
 * comment box below. Dispose releases the component container when one exists.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.Conditions;
using DRAVEVIO.DriveStartup.Controls;
using DRAVEVIO.DriveStartup.Controls.Api;
using System.ComponentModel;
using System.ComponentModel.Design;

namespace DRAVEVIO.DriveStartup.StepDesigner.Editors.Conditions
{
    /// <summary>
    ///     A condition editor to associate a python script to a condition
    /// </summary>
    public class PythonCodeConditionEditor : UserControl
    {
        #region Fields

        private readonly IServiceProvider _provider;
        /// <summary>
        /// Edits change this object directly as the user types, so there is no separate save or
        /// cancel step.
        /// </summary>
        private readonly PythonCodeCondition _pythonCondition;
        private IContainer _components;
        private DRAVEVIO.DriveStartup.Forms.Label _descriptionLabel;
        private DRAVEVIO.DriveStartup.Forms.TextBox _descriptionTextbox;
        private PythonCodeEditor _textEditorControlEx;
        private DRAVEVIO.DriveStartup.Forms.TextBox _commentTextbox;
        private SplitContainer _splitter;
        private Panel _panelInfo;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PythonCodeConditionEditor" /> class.
        /// </summary>
        /// <param name="condition">The condition.</param>
        /// <param name="provider">The service provider.</param>
        public PythonCodeConditionEditor(object condition, IServiceProvider provider)
        {
            _provider = provider;

            // The cast throws if the object is some other type; a null condition gets past the
            // cast but fails once its expression is read below.
            _pythonCondition = (PythonCodeCondition) condition;

            // The controls must exist before the handlers below can be attached to them.
            InitializeComponent();

            // This handler is attached before the initial text is loaded, so if the editor raises
            // TextChanged on load, the same expression is written back. The other two fields load
            // first and attach their handlers afterwards.
            _textEditorControlEx.TextChanged += (c, e) => _pythonCondition.Expression = _textEditorControlEx.Text;
            _textEditorControlEx.Text = _pythonCondition.Expression;
            _descriptionTextbox.Text = _pythonCondition.Description;
            _descriptionTextbox.TextChanged += (c, e) => _pythonCondition.Description = _descriptionTextbox.Text;
            _commentTextbox.Text = _pythonCondition.Comment;
            _commentTextbox.TextChanged += (c, e) => _pythonCondition.Comment = _commentTextbox.Text;
        }

        #endregion Constructors

        #region Overrides

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose, not on the finalizer
            // path.
            if (disposing)
            {
                if (_components != null)
                {
                    _components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Methods

        #region Private Methods

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._descriptionLabel = new DRAVEVIO.DriveStartup.Forms.Label();
            this._descriptionTextbox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this._commentTextbox = new DRAVEVIO.DriveStartup.Forms.TextBox();
            this._textEditorControlEx = new PythonCodeEditor();
            this._splitter = new System.Windows.Forms.SplitContainer();
            this._panelInfo = new System.Windows.Forms.Panel();
            this._splitter.Panel1.SuspendLayout();
            this._splitter.Panel2.SuspendLayout();
            this._splitter.SuspendLayout();
            this._panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // _lblScript
            // 
            this._descriptionLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.DisabledColor = null;
            this._descriptionLabel.Location = new System.Drawing.Point(3, 7);
            this._descriptionLabel.Name = "_lblScript";
            this._descriptionLabel.Size = new System.Drawing.Size(60, 13);
            this._descriptionLabel.TabIndex = 0;
            this._descriptionLabel.Text = "Description:";
            // 
            // _edtScript
            // 
            this._descriptionTextbox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._descriptionTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._descriptionTextbox.Location = new System.Drawing.Point(77, 4);
            this._descriptionTextbox.Name = "_edtScript";
            this._descriptionTextbox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this._descriptionTextbox.Size = new System.Drawing.Size(70, 20);
            this._descriptionTextbox.TabIndex = 1;
            // 
            // _commentTextbox
            // 
            this._commentTextbox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._commentTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._commentTextbox.Location = new System.Drawing.Point(0, 0);
            this._commentTextbox.Multiline = true;
            this._commentTextbox.Name = "_commentTextbox";
            this._commentTextbox.ReadOnlyBackColor = System.Drawing.Color.WhiteSmoke;
            this._commentTextbox.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this._commentTextbox.Size = new System.Drawing.Size(150, 71);
            this._commentTextbox.TabIndex = 4;
            // 
            // _textEditorControlEx
            // 
            this._textEditorControlEx.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._textEditorControlEx.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._textEditorControlEx.IsReadOnly = false;
            this._textEditorControlEx.Location = new System.Drawing.Point(3, 30);
            this._textEditorControlEx.Name = "_textEditorControlEx";
            this._textEditorControlEx.Size = new System.Drawing.Size(144, 42);
            this._textEditorControlEx.TabIndex = 2;
            // 
            // _splitter
            // 
            this._splitter.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitter.Location = new System.Drawing.Point(0, 0);
            this._splitter.Name = "_splitter";
            this._splitter.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitter.Panel1
            // 
            this._splitter.Panel1.Controls.Add(this._panelInfo);
            this._splitter.Panel1.Controls.Add(this._textEditorControlEx);
            // 
            // _splitter.Panel2
            // 
            this._splitter.Panel2.Controls.Add(this._commentTextbox);
            this._splitter.Size = new System.Drawing.Size(150, 150);
            this._splitter.SplitterDistance = 75;
            this._splitter.TabIndex = 5;
            // 
            // _panelInfo
            // 
            this._panelInfo.Controls.Add(this._descriptionLabel);
            this._panelInfo.Controls.Add(this._descriptionTextbox);
            this._panelInfo.Dock = System.Windows.Forms.DockStyle.Top;
            this._panelInfo.Location = new System.Drawing.Point(0, 0);
            this._panelInfo.Name = "_panelInfo";
            this._panelInfo.Size = new System.Drawing.Size(150, 29);
            this._panelInfo.TabIndex = 6;
            // 
            // PythonCodeConditionEditor
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitter);
            this.Name = "PythonCodeConditionEditor";
            this._splitter.Panel1.ResumeLayout(false);
            this._splitter.Panel2.ResumeLayout(false);
            this._splitter.Panel2.PerformLayout();
            this._splitter.ResumeLayout(false);
            this._panelInfo.ResumeLayout(false);
            this._panelInfo.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        #endregion
    }
}

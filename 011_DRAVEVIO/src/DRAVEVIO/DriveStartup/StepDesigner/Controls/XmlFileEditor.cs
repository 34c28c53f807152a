/*
 * Hosts an editable XML text editor in a WinForms control, tracks whether its text differs from
 * the last loaded baseline, and re-validates on every text change once a schema is assigned. Text
 * arrives through DisplayContent or, when Updated is called, by loading the Subject's file path
 * through StepsPersister. Both routes record the baseline before setting the text, so the
 * TextChanged handler compares against the new content. The validator is built with this control
 * as its view, and the view members add wave-line markers, clear all markers and select text.
 * FileSystem, StepsPersister, Subject and LoggerManager must be set before the members that use
 * them run.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO.Abstractions;
using System.Windows.Forms;
using DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Clipboard;
using DRAVEVIO.DriveStartup.StepDesigner.Controls.XmlFileEditorControl;
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.DriveStartup.Utils.Extensions.FormsExtensions;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using DRAVEVIO.StepDesigner.Core.Api.Projects;
using DRAVEVIO.StepDesigner.Core.Projects;
using Core.Lib.Extensions;
using DocumentSearch;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using XmlFileEditorValidation;

namespace DRAVEVIO.DriveStartup.StepDesigner.Controls
{
    public class XmlFileEditor : UserControl, IClipboardProvider, IXmlFileEditorView, DRAVEVIO.StepDesigner.Core.Api.Projects.IObserver
    {
        private DRAVEVIO.StepDesigner.Core.Api.Clipboard.IClipboardHandler clipboard;

        private bool contentModified;
        private DRAVEVIO.DriveStartup.Utils.IDSLoggerManager loggerManager;

        private string originalContent;

        private DocumentSearcher searcher;

        private XmlFileValidator validator;

        private IFileSystem fileSystem;

        private IWziardStepsPersister stepsPersister;

        private ProjectWatchingSubject subject;
        private System.ComponentModel.IContainer components;
        private TextEditorControl txtLog;
        private System.ComponentModel.BackgroundWorker xsdValidationWorker;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Usage", "PC001:API functions not supported on all platforms",
            Justification = "covered for expected platforms")]
        public XmlFileEditor()
        {
            InitializeComponent();
            txtLog.SetHighlighting("HIGHLIGHTING_NAME");
            // Removing the handler before adding it keeps exactly one OnTextChanged subscription.
            txtLog.TextChanged -= OnTextChanged;
            txtLog.TextChanged += OnTextChanged;
            // The clipboard handler exists from construction onward, so a later LoggerManager
            // assignment can forward the logger to it.
            clipboard = new TextAreaControlClipboardHandler(txtLog);
            searcher = new DocumentSearcher(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Content => txtLog.Text;

        public bool ContentModified
        {
            get => contentModified;
            private set
            {
                // PropertyChanged is raised only on a real transition, not on repeated assignments
                // of the same value.
                if (value == contentModified)
                {
                    return;
                }

                contentModified = value;
                OnPropertyChanged(nameof(ContentModified));
            }
        }

        public IFileSystem FileSystem
        {
            get => fileSystem;
            set => fileSystem = value;
        }

        public IDSLoggerManager LoggerManager
        {
            get => loggerManager;
            set
            {
                loggerManager = value;
                if (clipboard != null)
                {
                    clipboard.LoggerManager = value;
                }
            }
        }

        public string SchemaFileContent
        {
            // The validator takes the logger current at this moment, so LoggerManager should be
            // set first. A new schema replaces the previous validator, and validation next runs on
            // the following text change.
            set => validator = new XmlFileValidator(this, value, LoggerManager);
        }

        public string SchemaFilePath
        {
            set
            {
                // This needs FileSystem to be set, and any read failure propagates to the caller
                // without creating a validator.
                var xsdContent = FileSystem.File.ReadAllText(value);
                validator = new XmlFileValidator(this, xsdContent, LoggerManager);
            }
        }

        public IWziardStepsPersister StepsPersister
        {
            get => stepsPersister;
            set => stepsPersister = value;
        }

        public ProjectWatchingSubject Subject
        {
            get => subject;
            set => subject = value;
        }

        public void DisplayContent(string content)
        {
            UpdateTextWithoutModifyingIt(content);
        }

        public IClipboardHandler GetClipboard()
        {
            return clipboard;
        }

        public string GetContent()
        {
            return txtLog.Text;
        }

        void IXmlFileEditorView.AddErrorMark(int lineNr, int columnNr, string message)
        {
            // Line and column numbers are 1-based here.
            if (lineNr < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(lineNr), lineNr,
                    "This value has to be at least 1 because that is the lowest valid line number");
            }

            if (columnNr < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(columnNr), columnNr,
                    "This value has to be at least 1 because that is the lowest line column number");
            }

            // Only the line has an upper bound check. A column past the line's end is not
            // rejected.
            if (lineNr > txtLog.Document.TotalNumberOfLines)
            {
                throw new ArgumentOutOfRangeException(nameof(lineNr), lineNr, "This line number does not exist");
            }

            var line = txtLog.Document.GetLineSegment(lineNr - 1);
            // For lineNr 3 and columnNr 5, this uses segment index 2 and offset line.Offset + 4.
            var offset = line.Offset + columnNr - 1;
            var length = 10; // for now error underline cover only 10 characters after column
            length = CorrectErrorUnderlineLength(line, columnNr, length);
            // The tooltip is prefixed with the 1-based position.
            message = $"Line: {lineNr}; position: {columnNr}\r\n{message}";
            var marker = new TextMarker(offset, length, TextMarkerType.WaveLine) { ToolTip = message };

            txtLog.Document.MarkerStrategy.AddMarker(marker);
        }

        void IXmlFileEditorView.RemoveAllErrorsMarks()
        {
            // The always-true predicate removes every marker, including any not added by
            // AddErrorMark.
            txtLog.Document.MarkerStrategy.RemoveAll(x => true);
        }

        void IXmlFileEditorView.SelectText(int firstLineIndex, int selectionLength, int lastLineIndex)
        {
            void UpdateGui()
            {
                // TextLocation takes column then line, so the 1-based line indexes become 0-based
                // and selectionLength is used as the end column.
                txtLog.ActiveTextAreaControl.SelectionManager.SetSelection(new TextLocation(1, firstLineIndex - 1),
                    new TextLocation(selectionLength, lastLineIndex - 1));
                txtLog.ActiveTextAreaControl.ScrollTo(firstLineIndex - 1);
            }

            txtLog.InvokeOnGui(UpdateGui);
        }

        public void SelectXmlTag(string pattern)
        {
            this.searcher.BeginSearch(txtLog.Text, pattern);
        }

        public void Updated()
        {
            // Subject must be set, and the editor reloads from its current file path.
            var filePath = Subject.FilePath;
            UpdateWizardContent(filePath);
        }

        private int CorrectErrorUnderlineLength(LineSegment line, int columnNr, int length)
        {
            // This counts the words whose offset is below columnNr. For words at offsets 0, 4, 9
            // and 15 and columnNr 6, the count stops at 2, so the length of the word at offset 4
            // is returned.
            var index = 0;
            while (index < line.Words.Count && line.Words[index].Offset < columnNr)
            {
                index++;
            }

            // The default length is kept when no word starts before the column, when the line is
            // empty, or when the count stops at the last word. For word offsets 0, 4 and 9 and
            // columnNr 6, the count stops at 2, which is the last index, so the result is 10.
            if (index == line.Words.Count - 1 || index <= 0)
            {
                return length;
            }

            return line.Words[index - 1].Length;
        }

        /// <summary>
        /// Records the new content as the baseline for change tracking. Setting Text
        /// raises TextChanged, which compares against this baseline and re-runs validation.
        /// </summary>
        private void UpdateTextWithoutModifyingIt(string content)
        {
            txtLog.InvokeOnGui<TextEditorControl>(ctrl =>
            {
                // The baseline is set inside the same callback and before Text, so the TextChanged
                // raised by the assignment sees a match and reports unmodified.
                originalContent = content;
                ctrl.Text = content;
                ctrl.Refresh();
            });
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged.Raise(this, new PropertyChangedEventArgs(propertyName));
        }

        private void OnTextChanged(object sender, EventArgs e)
        {
            // The comparison is ordinal, so any character or case difference from the baseline
            // counts as modified.
            ContentModified = !string.Equals(originalContent, Content, StringComparison.Ordinal);
            // No validation happens until a schema has been assigned.
            validator?.Validate(txtLog.Text);
        }

        private void UpdateWizardContent(string filePath)
        {
            UpdateContent(filePath);
        }

        private void UpdateContent(string filePath)
        {
            var content = string.Empty;
            // An empty path or a file that doesn't exist loads as empty text.
            if (!string.IsNullOrEmpty(filePath))
            {
                if (FileSystem.File.Exists(filePath))
                {
                    content = LoadContentFile(filePath);
                }
            }

            UpdateTextWithoutModifyingIt(content);
            // Forced after loading because TextChanged may not fire when the loaded text matches
            // the text already displayed.
            ContentModified = false;
        }

        private string LoadContentFile(string filePath)
        {
            try
            {
                // Load errors are logged and then rethrown, so LoggerManager must be set when a
                // file exists.
                return StepsPersister.Load(filePath);
            }
            catch (Exception ex)
            {
                LoggerManager.LogError(ex);
                throw;
            }
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            // The searcher is disposed whatever the value of disposing, and setting it to null
            // makes a second Dispose skip it.
            if (this.searcher != null)
            {
                this.searcher.Dispose();
                this.searcher = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// The editor fills the whole control at a design size of 498 by 260.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtLog = new TextEditorControl();
            // 
            // xsdValidationWorker
            // 
            this.xsdValidationWorker = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // txtLog
            // 
            txtLog.AutoScroll = true;
            txtLog.AutoSize = true;
            txtLog.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            txtLog.Dock = System.Windows.Forms.DockStyle.Fill;
            txtLog.IsReadOnly = false;
            txtLog.Location = new
                System.Drawing.Point(0, 0);
            txtLog.Name = "txtLog";
            txtLog.ShowVRuler = false;
            txtLog.Size = new System.Drawing.Size(498, 260);
            txtLog.TabIndex = 4;
            // 
            // XmlValidationLogForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.txtLog);
            this.Name = "XmlValidationLogForm";
            this.Size = new System.Drawing.Size(498, 260);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}

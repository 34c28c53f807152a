/*
 * Connects a text editor control to the Windows clipboard through copy, cut, delete and paste
 * actions. The Can properties check the active text area's selection, or whether the clipboard
 * holds text. Copy writes the selection as Unicode text, and also as RTF when the document's
 * highlighting strategy is not named Default. Cut is Copy followed by Delete. Paste reads Unicode
 * text and replaces any selection inside one undo group, retrying when the clipboard throws. An
 * optional logger records the text that is copied and pasted.
 */
using DRAVEVIO.DriveStartup.Utils;
using DRAVEVIO.StepDesigner.Core.Api.Clipboard;
using ICSharpCode.TextEditor;
using ICSharpCode.TextEditor.Document;
using ICSharpCode.TextEditor.Undo;
using ICSharpCode.TextEditor.Util;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace DRAVEVIO.DriveStartup.StepDesigner.StepDesignerCore.Clipboard
{
    public class TextAreaControlClipboardHandler : IClipboardHandler
    {
        private readonly TextEditorControl _txtCode;
        private IDSLoggerManager _loggerManager;

        /// <summary>
        /// Use this class to handle the copy/cut/delete/paste actions of the support code text editor.
        /// For using the Clipboard class without getting any error, remember to call this methode from an Apartment STA thread.
        /// </summary>
        /// <param name="txtCode">Handled control.</param>
        public TextAreaControlClipboardHandler(TextEditorControl txtCode)
        {
            this._txtCode = txtCode;
        }

        #region Properties
        /// <summary>
        /// Copy, cut and delete share one rule: something must be selected and the selection must
        /// not be read-only.
        /// </summary>
        bool IClipboardHandler.CanCopy => _txtCode.ActiveTextAreaControl.SelectionManager.HasSomethingSelected &&
                                          !_txtCode.ActiveTextAreaControl.SelectionManager.SelectionIsReadonly;

        bool IClipboardHandler.CanCut => _txtCode.ActiveTextAreaControl.SelectionManager.HasSomethingSelected &&
                                         !_txtCode.ActiveTextAreaControl.SelectionManager.SelectionIsReadonly;

        bool IClipboardHandler.CanDelete => _txtCode.ActiveTextAreaControl.SelectionManager.HasSomethingSelected &&
                                            !_txtCode.ActiveTextAreaControl.SelectionManager.SelectionIsReadonly;

        bool IClipboardHandler.CanPaste
        {
            get
            {
                try
                {
                    return System.Windows.Forms.Clipboard.ContainsText();
                }
                catch (ExternalException)
                {
                    // Without apartment thread this exception occurs...
                    return false;
                }
            }
        }

        /// <summary>
        /// Optional; when it is null, Copy and Paste skip their debug logging.
        /// </summary>
        public IDSLoggerManager LoggerManager
        {
            get
            {
                return _loggerManager;
            }

            set
            {
                _loggerManager = value;
            }
        }

        #endregion

        void IClipboardHandler.Copy()
        {
            var selectedText = this._txtCode.ActiveTextAreaControl.SelectionManager.SelectedText;

            // An empty selection leaves the clipboard unchanged, because SetClipboardText returns
            // early on zero length, but the copy is still logged.
            this.SetClipboardText(selectedText);

            if (LoggerManager != null)
                LoggerManager.DebugLog("CopyCode:Copying selectedText: {0}", selectedText);
        }

        /// <summary>
        /// Copy must run first so the text reaches the clipboard before Delete removes it; in the
        /// reverse order an empty selection would be copied.
        /// </summary>
        void IClipboardHandler.Cut()
        {
            (this as IClipboardHandler).Copy();
            (this as IClipboardHandler).Delete();
        }

        void IClipboardHandler.Delete()
        {
            this._txtCode.ActiveTextAreaControl.SelectionManager.RemoveSelectedText();
        }

        void IClipboardHandler.Paste()
        {
            // Counts ExternalException failures with no delay between tries; the postfix test
            // rethrows on the fifth failure (0, 1, 2 and 3 pass, 4 > 3 throws), so there are five
            // tries in all.
            int attempts = 0;
            while (true)
            {
                try
                {
                    var dataObj = System.Windows.Forms.Clipboard.GetDataObject();
                    if (dataObj == null)
                        return;

                    if (dataObj.GetDataPresent(DataFormats.UnicodeText))
                    {
                        var text = (string) dataObj.GetData(DataFormats.UnicodeText);
                        if (!string.IsNullOrEmpty(text))
                        {
                            // Grouping the removal and the insertion lets a single undo restore
                            // the replaced selection; the finally block closes the group even if
                            // the insertion throws.
                            this._txtCode.ActiveTextAreaControl.Document.UndoStack.StartUndoGroup();
                            try
                            {
                                if (this._txtCode.ActiveTextAreaControl.SelectionManager.HasSomethingSelected)
                                {
                                    // Moving the caret to the start of the first selection makes
                                    // the pasted text land where the selection began once that
                                    // selection is removed.
                                    this._txtCode.ActiveTextAreaControl.Caret.Position =
                                        this._txtCode.ActiveTextAreaControl.SelectionManager.SelectionCollection[0]
                                            .StartPosition;

                                    this._txtCode.ActiveTextAreaControl.SelectionManager.RemoveSelectedText();
                                }

                                this._txtCode.ActiveTextAreaControl.TextArea.InsertString(text);
                            }
                            finally
                            {
                                this._txtCode.ActiveTextAreaControl.Document.UndoStack.EndUndoGroup();
                            }
                        }

                        // Runs even when the text is null or empty, so the log can show a paste
                        // that inserted nothing.
                        if (LoggerManager != null)
                            LoggerManager.DebugLog("PasteCode:Pasting text: {0}", text);
                    }

                    // Reached after a successful paste and also when the clipboard has no Unicode
                    // text, so content that is not text is ignored without retrying.
                    break;
                }
                catch (ExternalException)
                {
                    // Without apartment thread this exception occurs...
                    if (attempts++ > 3)
                        throw;
                }
            }
        }

        void IClipboardHandler.SelectAll()
        {
        }

        private void SetClipboardText(string text)
        {
            if (text.Length <= 0)
                return;

            var dataObject = new DataObject();
            dataObject.SetData(DataFormats.UnicodeText, true, text);

            // Adds an RTF form generated from the text area alongside the plain text; with the
            // Default strategy only Unicode text is offered.
            if (this._txtCode.ActiveTextAreaControl.Document.HighlightingStrategy.Name != "Default")
                dataObject.SetData(DataFormats.Rtf, RtfWriter.GenerateRtf(this._txtCode.ActiveTextAreaControl.TextArea));
            System.Windows.Forms.Clipboard.SetDataObject(dataObject);
        }
    }
}

// Stand-in for ICSharpCode.TextEditor (WinForms code editor, not served by NuGet): a plain multi-line text
// box with the editor's members; highlighting, rulers and markers are display only and draw nothing here.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Document;

namespace ICSharpCode.TextEditor
{
    public class TextEditorControl : UserControl
    {
        public TextEditorControl()
        {
            ActiveTextAreaControl = new TextAreaControl { Dock = DockStyle.Fill };
            ActiveTextAreaControl.TextArea.TextChanged += (s, e) => OnTextChanged(e);
            Controls.Add(ActiveTextAreaControl);
        }

        public TextAreaControl ActiveTextAreaControl { get; }

        public TextDocument Document => ActiveTextAreaControl.Document;

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
        {
            get => ActiveTextAreaControl.TextArea.Text;
            set => ActiveTextAreaControl.TextArea.Text = value;
        }

        public bool IsReadOnly
        {
            get => ActiveTextAreaControl.TextArea.ReadOnly;
            set => ActiveTextAreaControl.TextArea.ReadOnly = value;
        }

        /// <summary>
        /// This is a plain flag here. The real control draws a vertical ruler column when it is
        /// set, but this stub draws nothing.
        /// </summary>
        public bool ShowVRuler { get; set; }

        /// <summary>
        /// The real control loads the highlighting definition of that name and recolours the text.
        /// Here only the name is stored on the document, and the text box keeps one colour.
        /// </summary>
        public void SetHighlighting(string name)
        {
            Document.HighlightingStrategy = new HighlightingStrategy(name);
        }
    }

    /// <summary>The editing area with its document, caret and selection.</summary>
    public class TextAreaControl : Panel
    {
        public TextAreaControl()
        {
            TextArea = new TextArea { Dock = DockStyle.Fill };
            Controls.Add(TextArea);
            Document = new TextDocument(TextArea);
            SelectionManager = new SelectionManager(TextArea, Document);
            Caret = new Caret(TextArea, Document);
        }

        public TextArea TextArea { get; }

        public TextDocument Document { get; }

        public SelectionManager SelectionManager { get; }

        public Caret Caret { get; }

        /// <summary>Scrolls the given line (0-based) into view, keeping the selection.</summary>
        public void ScrollTo(int line)
        {
            int start = TextArea.SelectionStart, length = TextArea.SelectionLength;
            TextArea.Select(Document.OffsetOf(new TextLocation(0, line)), 0);
            TextArea.ScrollToCaret();
            TextArea.Select(start, length);
        }
    }

    public class TextArea : TextBox
    {
        public TextArea()
        {
            Multiline = true;
            WordWrap = false;
            AcceptsTab = true;
            ScrollBars = ScrollBars.Both;
            Font = new Font(FontFamily.GenericMonospace, 9f);
        }

        /// <summary>Inserts the text at the caret, in place of the selection.</summary>
        public void InsertString(string text)
        {
            SelectedText = text;
        }
    }

    public class Caret
    {
        private readonly TextArea textArea;
        private readonly TextDocument document;

        internal Caret(TextArea textArea, TextDocument document)
        {
            this.textArea = textArea;
            this.document = document;
        }

        public TextLocation Position
        {
            get => document.LocationOf(textArea.SelectionStart);
            set => textArea.Select(document.OffsetOf(value), 0);
        }
    }

    public struct TextLocation
    {
        public TextLocation(int column, int line)
        {
            Column = column;
            Line = line;
        }

        public int Column { get; }

        public int Line { get; }
    }
}

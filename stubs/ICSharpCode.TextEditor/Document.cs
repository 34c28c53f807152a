// Stand-in for ICSharpCode.TextEditor (WinForms code editor, not served by NuGet): the document over the
// text box's text, its lines, selection, markers and highlighting name.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ICSharpCode.TextEditor.Undo;

namespace ICSharpCode.TextEditor.Document
{
    public class TextDocument
    {
        private readonly TextBox textBox;

        internal TextDocument(TextBox textBox)
        {
            this.textBox = textBox;
        }

        public MarkerStrategy MarkerStrategy { get; } = new MarkerStrategy();

        public UndoStack UndoStack { get; } = new UndoStack();

        /// <summary>
        /// Holds only a name. The real highlighting strategy carries a language's colouring rules,
        /// while this one colours nothing.
        /// </summary>
        public HighlightingStrategy HighlightingStrategy { get; set; } = new HighlightingStrategy("Default");

        public int TotalNumberOfLines => Lines().Count;

        public LineSegment GetLineSegment(int lineNumber)
        {
            return Lines()[lineNumber];
        }

        internal int OffsetOf(TextLocation location)
        {
            var lines = Lines();
            var line = lines[Math.Max(0, Math.Min(location.Line, lines.Count - 1))];
            return line.Offset + Math.Max(0, Math.Min(location.Column, line.Length));
        }

        internal TextLocation LocationOf(int offset)
        {
            var lines = Lines();
            var i = lines.Count - 1;
            while (i > 0 && lines[i].Offset > offset)
            {
                i--;
            }

            return new TextLocation(offset - lines[i].Offset, i);
        }

        private List<LineSegment> Lines()
        {
            var text = textBox.Text;
            var lines = new List<LineSegment>();
            var start = 0;
            for (var i = 0; i <= text.Length; i++)
            {
                if (i == text.Length || text[i] == '\n')
                {
                    var end = i > start && text[i - 1] == '\r' ? i - 1 : i;
                    lines.Add(new LineSegment(start, text.Substring(start, end - start)));
                    start = i + 1;
                }
            }

            return lines;
        }
    }

    public class LineSegment
    {
        internal LineSegment(int offset, string text)
        {
            Offset = offset;
            Length = text.Length;
            for (var i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    continue;
                }

                var start = i;
                while (i < text.Length && !char.IsWhiteSpace(text[i]))
                {
                    i++;
                }

                Words.Add(new TextWord(start, i - start));
            }
        }

        public int Offset { get; }

        public int Length { get; }

        /// <summary>The runs of non-blank characters of the line, offsets counted from the line's start.</summary>
        public List<TextWord> Words { get; } = new List<TextWord>();
    }

    public class TextWord
    {
        internal TextWord(int offset, int length)
        {
            Offset = offset;
            Length = length;
        }

        public int Offset { get; }

        public int Length { get; }
    }

    public class HighlightingStrategy
    {
        public HighlightingStrategy(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public enum TextMarkerType
    {
        WaveLine
    }

    public class TextMarker
    {
        public TextMarker(int offset, int length, TextMarkerType textMarkerType)
        {
            Offset = offset;
            Length = length;
            TextMarkerType = textMarkerType;
        }

        public int Offset { get; }

        public int Length { get; }

        public TextMarkerType TextMarkerType { get; }

        public string ToolTip { get; set; }
    }

    /// <summary>
    /// Markers added here are only kept in a list. The real editor draws each one under its text,
    /// such as a wavy line for WaveLine, and shows its tool tip, but nothing here draws them or
    /// shows a tip.
    /// </summary>
    public class MarkerStrategy
    {
        private readonly List<TextMarker> markers = new List<TextMarker>();

        public void AddMarker(TextMarker marker)
        {
            markers.Add(marker);
        }

        public void RemoveAll(Predicate<TextMarker> match)
        {
            markers.RemoveAll(match);
        }
    }

    public class Selection
    {
        internal Selection(TextLocation startPosition, TextLocation endPosition)
        {
            StartPosition = startPosition;
            EndPosition = endPosition;
        }

        public TextLocation StartPosition { get; }

        public TextLocation EndPosition { get; }
    }

    public class SelectionManager
    {
        private readonly TextBox textBox;
        private readonly TextDocument document;

        internal SelectionManager(TextBox textBox, TextDocument document)
        {
            this.textBox = textBox;
            this.document = document;
        }

        public bool HasSomethingSelected => textBox.SelectionLength > 0;

        public bool SelectionIsReadonly => textBox.ReadOnly;

        public string SelectedText => textBox.SelectedText;

        public List<Selection> SelectionCollection =>
            HasSomethingSelected
                ? new List<Selection> { new Selection(document.LocationOf(textBox.SelectionStart), document.LocationOf(textBox.SelectionStart + textBox.SelectionLength)) }
                : new List<Selection>();

        public void SetSelection(TextLocation startPosition, TextLocation endPosition)
        {
            var start = document.OffsetOf(startPosition);
            textBox.Select(start, Math.Max(0, document.OffsetOf(endPosition) - start));
        }

        public void RemoveSelectedText()
        {
            textBox.SelectedText = string.Empty;
        }
    }
}

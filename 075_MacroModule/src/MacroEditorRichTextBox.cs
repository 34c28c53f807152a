/*
 * Clears all formatting on each text change and then shows reserved words in bold blue, and moves
 * only plain text through the clipboard. OnTextChanged removes every property, walks the document
 * so CollectKeywords scans each Run for words in ReservedWords, and then calls HighlightKeywords
 * to format the spans it found. keywordSpans is the state shared between those two steps, and it
 * is emptied after every pass. The static constructor registers class command bindings once; they
 * take over Copy, Cut and Paste and mark the listed formatting commands handled without acting on
 * them.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using ResourceLocator = btFy13pd5uf4WC4h18;

namespace MacroModule
{
    public class MacroEditorRichTextBox : RichTextBox
    {
        /// <summary>
        /// RegisterCommands binds these to SuppressCommand, which only marks them handled, while
        /// CanExecuteAlways keeps them reported as enabled.
        /// </summary>
        private static readonly RoutedUICommand[] ExtraStandardCommands = new[] { EditingCommands.ToggleBold, EditingCommands.ToggleItalic, EditingCommands.ToggleUnderline, EditingCommands.ToggleSubscript, EditingCommands.ToggleSuperscript, EditingCommands.IncreaseFontSize, EditingCommands.DecreaseFontSize, EditingCommands.ToggleBullets, EditingCommands.ToggleNumbering };
        /// <summary>
        /// Words are matched exactly and case-sensitively by List.Contains; id 502 appears twice,
        /// which does not change any lookup.
        /// </summary>
        private static readonly List<string> ReservedWords = new List<string> { LookupString(300), LookupString(316), LookupString(328), LookupString(346), LookupString(360), LookupString(374), LookupString(392), LookupString(410), LookupString(422), LookupString(434), LookupString(450), LookupString(464), LookupString(482), LookupString(502), LookupString(516), LookupString(534), LookupString(550), LookupString(568), LookupString(582), LookupString(598), LookupString(608), LookupString(616), LookupString(638), LookupString(658), LookupString(670), LookupString(686), LookupString(702), LookupString(714), LookupString(728), LookupString(744), LookupString(754), LookupString(764), LookupString(778), LookupString(790), LookupString(810), LookupString(818), LookupString(832), LookupString(848), LookupString(866), LookupString(880), LookupString(502), LookupString(900), LookupString(926), LookupString(942), LookupString(958) };
        /// <summary>
        /// Filled by CollectKeywords during one pass; HighlightKeywords formats the spans and
        /// clears the list, so each pass starts empty.
        /// </summary>
        private List<TextSpan> keywordSpans;
        static MacroEditorRichTextBox()
        {
            // Runs once for the type, so the class bindings cover every instance without being
            // registered per control.
            RegisterCommands();
        }

        public MacroEditorRichTextBox()
        {
            keywordSpans = new List<TextSpan>();
            TextChanged += OnTextChanged;
            // RelativePoint placement with this editor as the target positions the menu relative
            // to the editor itself.
            MacroContextMenu contextMenu = new MacroContextMenu(this) { Placement = PlacementMode.RelativePoint, PlacementTarget = this };
            ContextMenu = contextMenu;
        }

        private static string LookupString(int id)
        {
            return (string)ResourceLocator.kgbOBx7BanbFa22Hp9.ol99ukmDA(id);
        }

        private static void RegisterCommands()
        {
            foreach (RoutedUICommand command in ExtraStandardCommands)
            {
                CommandManager.RegisterClassCommandBinding(typeof(MacroEditorRichTextBox), new CommandBinding(command, SuppressCommand, CanExecuteAlways));
            }
            // Copy, Cut and Paste move only Selection.Text, so formatting is neither copied out
            // nor pasted in.
            CommandManager.RegisterClassCommandBinding(typeof(MacroEditorRichTextBox), new CommandBinding(ApplicationCommands.Copy, ExecuteCopy, CanExecuteCopy));
            CommandManager.RegisterClassCommandBinding(typeof(MacroEditorRichTextBox), new CommandBinding(ApplicationCommands.Paste, ExecutePaste, CanExecutePaste));
            CommandManager.RegisterClassCommandBinding(typeof(MacroEditorRichTextBox), new CommandBinding(ApplicationCommands.Cut, ExecuteCut, CanExecuteCut));
        }

        private static void CanExecutePaste(object sender, CanExecuteRoutedEventArgs e)
        {
            // Paste needs an enabled, editable box and text on the clipboard.
            if (((MacroEditorRichTextBox)sender).IsEnabled && !((MacroEditorRichTextBox)sender).IsReadOnly && Clipboard.ContainsText())
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        private static void CanExecuteCut(object sender, CanExecuteRoutedEventArgs e)
        {
            if (((MacroEditorRichTextBox)sender).IsEnabled && !((MacroEditorRichTextBox)sender).IsReadOnly && !((MacroEditorRichTextBox)sender).Selection.IsEmpty)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        private static void CanExecuteAlways(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private static void CanExecuteCopy(object sender, CanExecuteRoutedEventArgs e)
        {
            // Copy does not check IsReadOnly because it leaves the document unchanged.
            if (((MacroEditorRichTextBox)sender).IsEnabled && !((MacroEditorRichTextBox)sender).Selection.IsEmpty)
                e.CanExecute = true;
            else
                e.CanExecute = false;
        }

        private static void ExecuteCopy(object sender, ExecutedRoutedEventArgs e)
        {
            Clipboard.SetText(((MacroEditorRichTextBox)sender).Selection.Text);
            e.Handled = true;
        }

        private static void ExecuteCut(object sender, ExecutedRoutedEventArgs e)
        {
            string selectedText = ((MacroEditorRichTextBox)sender).Selection.Text;
            try
            {
                // If the clipboard cannot be written, the ExternalException is caught and the
                // selection is left in place, so text is never removed without a copy.
                Clipboard.SetText(selectedText);
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                e.Handled = true;
                return;
            }
            ((MacroEditorRichTextBox)sender).Selection.Text = string.Empty;
            e.Handled = true;
        }

        private static void SuppressCommand(object sender, ExecutedRoutedEventArgs e)
        {
            e.Handled = true;
        }

        private static void ExecutePaste(object sender, ExecutedRoutedEventArgs e)
        {
            MacroEditorRichTextBox textBox = (MacroEditorRichTextBox)sender;
            // Setting Selection.Text replaces the selection with unformatted text and raises
            // TextChanged, which runs the highlighting again.
            if (Clipboard.ContainsText())
                textBox.Selection.Text = Clipboard.GetText();
            e.Handled = true;
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            // The handler is detached so that clearing properties and applying highlight
            // formatting, both document changes, do not re-enter it; HighlightKeywords reattaches
            // it.
            TextChanged -= OnTextChanged;
            // Removes every highlight, so a word that is no longer reserved loses its colour.
            new TextRange(Document.ContentStart, Document.ContentEnd).ClearAllProperties();
            TextPointer pointer = Document.ContentStart;
            while (pointer.CompareTo(Document.ContentEnd) < 0)
            {
                // A position whose preceding symbol is an element start and whose parent is a Run
                // lies just inside that Run's opening, so each Run is scanned once.
                if (pointer.GetPointerContext(LogicalDirection.Backward) == TextPointerContext.ElementStart && pointer.Parent is Run)
                    CollectKeywords((Run)pointer.Parent);
                pointer = pointer.GetNextContextPosition(LogicalDirection.Forward);
            }
            HighlightKeywords();
        }

        private void CollectKeywords(Run run)
        {
            string text = run.Text;
            int wordStart = 0;
            for (int index = 0; index < text.Length; index++)
            {
                // Whitespace and '(' end a word. For "if (x)", the space at index 2 yields "if"
                // from indexes 0 to 1, and the '(' at index 3 follows a space and yields nothing.
                // The trailing "x)" is checked after the loop.
                if (char.IsWhiteSpace(text[index]) || text[index] == '(')
                {
                    // A delimiter at index 0 or after whitespace produces no word, so runs of
                    // spaces are skipped, but wordStart still moves past the delimiter.
                    if (index > 0 && !char.IsWhiteSpace(text[index - 1]))
                    {
                        int wordEnd = index - 1;
                        string word = text.Substring(wordStart, wordEnd - wordStart + 1);
                        if (ReservedWords.Contains(word))
                        {
                            // Inside a Run, each offset from ContentStart is one character, so
                            // string indexes map directly; wordEnd + 1 is the position just past
                            // the last character.
                            TextPointer start = run.ContentStart.GetPositionAtOffset(wordStart, LogicalDirection.Forward);
                            TextPointer end = run.ContentStart.GetPositionAtOffset(wordEnd + 1, LogicalDirection.Backward);
                            keywordSpans.Add(new TextSpan(start, end));
                        }
                    }
                    wordStart = index + 1;
                }
            }
            // The text after the final delimiter is a word that nothing follows, such as a keyword
            // at the end of a Run.
            string lastWord = text.Substring(wordStart, text.Length - wordStart);
            if (ReservedWords.Contains(lastWord))
            {
                TextPointer start = run.ContentStart.GetPositionAtOffset(wordStart, LogicalDirection.Forward);
                TextPointer end = run.ContentStart.GetPositionAtOffset(text.Length, LogicalDirection.Backward);
                keywordSpans.Add(new TextSpan(start, end));
            }
        }

        private void HighlightKeywords()
        {
            TextChanged -= OnTextChanged;
            foreach (TextSpan span in keywordSpans)
            {
                TextRange range = new TextRange(span.Start, span.End);
                // ApplyPropertyValue can split Runs, which is why spans are held as TextPointers
                // that move with the content rather than as offsets.
                range.ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Blue));
                range.ApplyPropertyValue(TextElement.FontWeightProperty, FontWeights.Bold);
            }
            keywordSpans.Clear();
            // Reattaches the handler, so the next edit starts a new pass.
            TextChanged += OnTextChanged;
        }

        /// <summary>
        /// Holds a span's two ends as pointers with set gravity, so they keep marking the same word
        /// while earlier spans are being formatted.
        /// </summary>
        private class TextSpan
        {
            private readonly object endPointer;
            private readonly object startPointer;

            public TextSpan(TextPointer start, TextPointer end)
            {
                // Offset 0 copies each pointer with a new gravity: the end leans Backward onto the
                // word's last character and the start leans Forward onto its first, so content
                // inserted at either edge falls outside the span.
                endPointer = end.GetPositionAtOffset(0, LogicalDirection.Backward);
                startPointer = start.GetPositionAtOffset(0, LogicalDirection.Forward);
            }

            public TextPointer End => (TextPointer)endPointer;
            public TextPointer Start => (TextPointer)startPointer;
        }
    }
}

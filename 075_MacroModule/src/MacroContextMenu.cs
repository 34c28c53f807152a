/*
 * Rebuilds the menu for the macro editor each time it opens: spelling suggestions for the word
 * under the mouse come first, then a separator, then Cut, Copy and Paste. Every item targets the
 * editor given to the constructor, so the editor's own command handling does the edits.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace MacroModule
{
    internal class MacroContextMenu : ContextMenu
    {
        private readonly MacroEditorRichTextBox macroEditorRichTextBox;

        public MacroContextMenu(MacroEditorRichTextBox macroEditorRichTextBox)
        {
            this.macroEditorRichTextBox = macroEditorRichTextBox;
        }

        protected override void OnOpened(RoutedEventArgs e)
        {
            // Clearing first stops items from earlier openings from piling up.
            this.Items.Clear();
            AddSpellingSuggestions();
            CreateMenuItems();
        }

        private void CreateMenuItems()
        {
            MenuItem cutMenuItem = new MenuItem
            {
                Header = ApplicationCommands.Cut.Text,
                CommandTarget = this.macroEditorRichTextBox,
                Command = ApplicationCommands.Cut
            };

            this.Items.Add(cutMenuItem);
            this.Items.Add(new MenuItem
            {
                Header = ApplicationCommands.Copy.Text,
                CommandTarget = this.macroEditorRichTextBox,
                Command = ApplicationCommands.Copy
            });
            this.Items.Add(new MenuItem
            {
                Header = ApplicationCommands.Paste.Text,
                CommandTarget = this.macroEditorRichTextBox,
                Command = ApplicationCommands.Paste
            });
        }

        private void AddSeparator()
        {
            this.Items.Add(new Separator());
        }

        private void AddSpellingSuggestions()
        {
            TextPointer mousePosition = this.GetMousePosition();
            if (mousePosition == null)
            {
                return;
            }

            // If the position isn't inside a spelling error, the method returns before adding
            // anything, including the separator, so only the clipboard items appear.
            SpellingError spellingError = this.macroEditorRichTextBox.GetSpellingError(mousePosition);
            if (spellingError == null)
            {
                return;
            }

            using (IEnumerator<string> enumerator = spellingError.Suggestions.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    string actionText = enumerator.Current;

                    // CorrectSpellingError gets the suggestion text as its parameter and uses it
                    // to replace the misspelled word in the editor.
                    var suggestionItem = new MenuItem
                    {
                        Header = actionText,
                        FontWeight = FontWeights.Bold,
                        Command = EditingCommands.CorrectSpellingError,
                        CommandParameter = actionText,
                        CommandTarget = this.macroEditorRichTextBox,
                    };

                    this.Items.Add(suggestionItem);
                }
            }

            // This runs whenever an error was found, so a separator is added even if there were no
            // suggestions.
            AddSeparator();
        }

        private TextPointer GetMousePosition()
        {
            // The point is taken relative to the editor so it matches the coordinates
            // GetPositionFromPoint expects.
            Point position = Mouse.GetPosition(this.macroEditorRichTextBox);
            // Passing true snaps to the nearest text position, so the point doesn't need to sit
            // exactly on a character.
            TextPointer movedPointer = this.macroEditorRichTextBox.GetPositionFromPoint(position, true);

            return movedPointer;
        }
    }
}
